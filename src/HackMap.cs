/*
 * Builds and runs a hacking map out of the HackNode objects below this one. GetNodes collects
 * those nodes once, names them, gives each an icon by type and sorts them into per-type lists.
 * Awake runs it and registers the static instance. Init sets the theme and seed and hides the
 * nodes; Populate then gives every node a security level and an encounter. UseMapSeed reseeds
 * Unity's global Random before each random step, so results follow from the seed and the order of
 * calls. The Add methods hand out ports and security nodes from those lists, removing each one as
 * it is used.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityScript;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[global::System.Serializable]
public class HackMap : MonoBehaviour
{
  /// <summary>
  /// When true, Populate does nothing, so the nodes keep the setup they already have.
  /// </summary>
  public bool isStaticStoryMap;
  public Sprite ICON_Core;
  public Sprite ICON_Port;
  public Sprite ICON_Security;
  public Sprite ICON_Data;
  public Sprite ICON_Control;
  public Sprite ICON_Generic;
  /// <summary>
  /// Update acts on this flag once and then resets it, refreshing the routes of every node.
  /// </summary>
  public bool DEBUG_RefreshRoutes;
  public HackNode Node_CPU;
  public List<HackNode> Nodes_Ports;
  public List<HackNode> Nodes_Security;
  /// <summary>
  /// Holds the same security nodes as Nodes_Security. Because it is a separate list, a security
  /// node can receive both a trap and a door.
  /// </summary>
  public List<HackNode> Nodes_SecurityDoor;
  public List<HackNode> Nodes_Data;
  public List<HackNode> Nodes_Control;
  public List<HackNode> Nodes_Generic;
  /// <summary>
  /// An empty or null list makes GetNodes scan again. HideAllNodes, RevealAllNodes,
  /// DiscoverAllNodes and ClearRoute loop over this field directly, so GetNodes must have run
  /// first, as Awake ensures.
  /// </summary>
  public List<HackNode> allNodes;
  [global::System.NonSerialized]
  public static HackMap instance;
  public GameObject currentNodeMarker;
  public GameObject coreNodeMarker;
  public ParticleSystem highlight;
  public GameObject clearedPrefab;
  public GameObject markPrefab;
  public Image routePrefab;
  public Transform routeContainer;
  public HackingControl.HackMapTheme hackTheme;
  public MusicPlayer MP;
  /// <summary>
  /// Objects made by MarkNode and destroyed by ClearMarks.
  /// </summary>
  private List<GameObject> marks;
  private Random rando;
  /// <summary>
  /// Only grows, by 1 per UseMapSeed call.
  /// </summary>
  private float seed;
  /// <summary>
  /// Each placement method counts its calls here and in the other counters, plus the calls that
  /// found no free node. No code in this class reads them.
  /// </summary>
  private int FAIL_jackCount;
  private int jackCount;
  private int FAIL_secCount;
  private int secCount;
  private int FAIL_doorCount;
  private int doorCount;

  public HackMap()
  {
    this.Nodes_Ports = new List<HackNode>();
    this.Nodes_Security = new List<HackNode>();
    this.Nodes_SecurityDoor = new List<HackNode>();
    this.Nodes_Data = new List<HackNode>();
    this.Nodes_Control = new List<HackNode>();
    this.Nodes_Generic = new List<HackNode>();
    this.marks = new List<GameObject>();
    this.rando = new Random();
  }

  public virtual Image GetRouteObject()
  {
    return Object.Instantiate<Image>(this.routePrefab);
  }

  public virtual Transform GetRouteContainer()
  {
    return this.routeContainer;
  }

  public virtual void DEBUG_AutoConnect()
  {
    Debug.Log("DEBUG auto connectng");
    foreach (HackNode hackNode in this.GetNodes())
    {
      if (hackNode)
        hackNode.DEBUG_AutoConnect();
    }
  }

  public virtual void DEBUG_DestroyConnections()
  {
    Debug.Log("DEBUG destroying visual connection components");
    foreach (HackNode hackNode in this.GetNodes())
    {
      if (hackNode)
        hackNode.DEBUG_DestroyRoute();
    }
  }

  public virtual void DEBUG_BreakAllConnections()
  {
    Debug.Log("DEBUG break all connections");
    foreach (HackNode hackNode in this.GetNodes())
    {
      if (hackNode)
        hackNode.DEBUG_BreakAllConnections();
    }
  }

  public virtual void DEBUG_DrawConnections()
  {
    Debug.Log("DEBUG drawing connections");
    // Sets revealed only while each node refreshes its routes, then sets it back to false on every
    // node rather than to its earlier value.
    this.DEBUG_DestroyConnections();
    foreach (HackNode hackNode in this.GetNodes())
    {
      if (hackNode)
      {
        hackNode.revealed = true;
        hackNode.RefreshRoutes();
      }
    }
    foreach (HackNode hackNode in this.GetNodes())
    {
      if (hackNode)
        hackNode.revealed = false;
    }
  }

  public virtual void Show()
  {
    this.highlight.gameObject.SetActive(false);
  }

  public virtual void PlaySound(string s)
  {
    // The MusicPlayer is looked up only once it is needed; if none is found, the sound is skipped.
    if (MP == null)
      this.MP = MusicPlayer.GetInstance();
    if (!(MP != null))
      return;
    this.MP.PlayUiPreset(s);
  }

  public virtual List<HackNode> GetNodes()
  {
    if (this.allNodes == null || this.allNodes.Count == 0)
    {
      // Inactive children are included, so nodes that are hidden still count. The per-type lists
      // are only appended to here, never reset.
      this.allNodes = this.gameObject.GetComponentsInChildren<HackNode>(true).ToList<HackNode>();
      int nodeIndex = 0;
      foreach (HackNode hackNode in this.allNodes)
      {
        if (hackNode)
        {
          // Only non-null nodes move the index forward, giving names such as HackNode_0,
          // HackNode_1 and so on, followed by a type suffix.
          hackNode.gameObject.name = RuntimeServices.op_Addition("HackNode_", nodeIndex);
          ++nodeIndex;
          HackNode.HackNodeType nodeType = hackNode.NodeType;
          if (nodeType == HackNode.HackNodeType.Core)
          {
            hackNode.gameObject.name = RuntimeServices.op_Addition(hackNode.gameObject.name, "_CORE");
            hackNode.SetSprite(this.ICON_Core);
            // If there are several Core nodes, the last one found becomes Node_CPU.
            this.Node_CPU = hackNode;
            hackNode.SetMarker(this.coreNodeMarker);
          }
          else if (nodeType == HackNode.HackNodeType.Port)
          {
            hackNode.gameObject.name = RuntimeServices.op_Addition(hackNode.gameObject.name, "_PORT");
            hackNode.SetSprite(this.ICON_Port);
            this.Nodes_Ports.Add(hackNode);
          }
          else if (nodeType == HackNode.HackNodeType.Security)
          {
            hackNode.gameObject.name = RuntimeServices.op_Addition(hackNode.gameObject.name, "_SEC");
            hackNode.SetSprite(this.ICON_Security);
            this.Nodes_Security.Add(hackNode);
            // A security node joins both lists so that traps and doors are drawn from separate
            // pools.
            this.Nodes_SecurityDoor.Add(hackNode);
          }
          else if (nodeType == HackNode.HackNodeType.Data)
          {
            hackNode.gameObject.name = RuntimeServices.op_Addition(hackNode.gameObject.name, "_DATA");
            hackNode.SetSprite(this.ICON_Data);
            this.Nodes_Data.Add(hackNode);
          }
          else if (nodeType == HackNode.HackNodeType.Control)
          {
            hackNode.gameObject.name = RuntimeServices.op_Addition(hackNode.gameObject.name, "_CONTROL");
            hackNode.SetSprite(this.ICON_Control);
            this.Nodes_Control.Add(hackNode);
          }
          else
          {
            hackNode.SetSprite(this.ICON_Generic);
            this.Nodes_Generic.Add(hackNode);
          }
        }
        // Each node without a clear marker gets one made from clearedPrefab, centred on the node
        // and left inactive.
        if (hackNode.clearMarker == null)
        {
          GameObject gameObject = Object.Instantiate<GameObject>(this.clearedPrefab);
          gameObject.transform.SetParent(hackNode.transform);
          gameObject.transform.localScale = Vector3.one;
          gameObject.transform.localPosition = Vector3.zero;
          hackNode.clearMarker = gameObject;
          gameObject.SetActive(false);
        }
      }
    }
    return this.allNodes;
  }

  public virtual void MarkNode(HackNode node)
  {
    GameObject gameObject = Object.Instantiate<GameObject>(this.markPrefab);
    // The mark is parented to the node's parent and placed at the node's world position, so it
    // sits beside the node rather than under it.
    gameObject.transform.SetParent(node.transform.parent);
    gameObject.transform.localScale = Vector3.one;
    gameObject.transform.position = node.transform.position;
    this.marks.Add(gameObject);
  }

  public virtual void ClearMarks()
  {
    foreach (GameObject gameObject in this.marks)
    {
      if (gameObject != null)
        Object.Destroy(gameObject);
    }
    this.marks = new List<GameObject>();
  }

  public virtual void Awake()
  {
    HackMap.instance = this;
    this.GetNodes();
  }

  public static HackMap GetInstance()
  {
    return HackMap.instance;
  }

  public virtual void Update()
  {
    if (!this.DEBUG_RefreshRoutes)
      return;
    this.DEBUG_RefreshRoutes = false;
    foreach (HackNode hackNode in this.GetNodes())
    {
      if (hackNode)
        hackNode.RefreshRoutes();
    }
  }

  public virtual void HideAllNodes()
  {
    foreach (HackNode hackNode in this.allNodes)
    {
      if (hackNode)
        hackNode.gameObject.SetActive(false);
    }
  }

  public virtual void RevealAllNodes()
  {
    foreach (HackNode hackNode in this.allNodes)
    {
      if (hackNode)
        hackNode.Reveal();
    }
  }

  public virtual void DiscoverAllNodes()
  {
    foreach (HackNode hackNode in this.allNodes)
    {
      if (hackNode)
        hackNode.Discover();
    }
  }

  /// <summary>
  /// Returns a random node of the given type, preferring the highest security. Core returns
  /// Node_CPU directly. The live per-type lists are used, so ports or security nodes already taken
  /// by AddDataJacks or AddTrap can no longer be picked.
  /// </summary>
  public virtual HackNode GetMissionNode(HackNode.HackNodeType t)
  {
    List<HackNode> list = new List<HackNode>();
    HackNode.HackNodeType hackNodeType = t;
    if (hackNodeType == HackNode.HackNodeType.Core)
      return this.Node_CPU;
    if (hackNodeType == HackNode.HackNodeType.Port)
      list = this.Nodes_Ports;
    else if (hackNodeType == HackNode.HackNodeType.Security)
      list = this.Nodes_Security;
    else if (hackNodeType == HackNode.HackNodeType.Data)
      list = this.Nodes_Data;
    else if (hackNodeType == HackNode.HackNodeType.Control)
      list = this.Nodes_Control;
    else
      list = this.Nodes_Generic;
    int minLevel = 5;
    List<HackNode> candidates = new List<HackNode>();
    HackNode hackNode = null;
    // The minimum level falls from 5 to 0, and the loop stops at the first level that has any
    // candidates. Example: with levels 2 and 3, the passes at 5 and 4 find nothing, and the pass
    // at 3 returns the level-3 node. It returns null if no node has a level of 0 or more.
    for (; hackNode == null && minLevel > -1; --minLevel)
    {
      foreach (HackNode node in list)
      {
        if (node != null && node.GetSecurityLevel() >= minLevel)
          candidates.Add(node);
      }
      if (candidates.Count > 0)
      {
        hackNode = candidates[Random.Range(0, candidates.Count)];
        break;
      }
    }
    return hackNode;
  }

  public virtual void HighlightNode(HackNode t)
  {
    if (!(bool)t)
      return;
    if ((bool)highlight)
    {
      // An undiscovered node gets the colour for level 0, so its real level is not shown.
      if (t.discovered)
      {
        ParticleSystem.MainModule main = this.highlight.main;
        main.startColor = (ParticleSystem.MinMaxGradient) HackingControl.GetSecurityColor(t.securityLevel);
      }
      else
      {
        ParticleSystem.MainModule main = this.highlight.main;
        main.startColor = (ParticleSystem.MinMaxGradient) HackingControl.GetSecurityColor(default (int));
      }
      // The local position is copied, so the highlight lines up only when it shares the node's
      // parent space.
      this.highlight.transform.localPosition = t.transform.localPosition;
      this.highlight.gameObject.SetActive(true);
    }
  }

  public virtual void ClearHighlight()
  {
    if (!(bool)highlight)
      return;
    this.highlight.gameObject.SetActive(false);
  }

  public virtual void ClearRoute()
  {
    this.ClearHighlight();
    foreach (HackNode hackNode in this.allNodes)
    {
      if (hackNode)
        hackNode.HideRouteHighlight();
    }
  }

  public virtual void Init(Map m, float s)
  {
    // The theme is taken from s before the seed advances. UseMapSeed then sets seed to s+1; for
    // example, 10 becomes 11.
    this.hackTheme = HackingControl._instance.GetHackMapTheme(m, s);
    this.seed = s;
    this.UseMapSeed();
    m.CollectValuableItems();
    this.GetNodes();
    this.HideAllNodes();
    this.ClearMarks();
  }

  public virtual void Populate()
  {
    if (this.isStaticStoryMap)
      return;
    Mission mission = Game.GetMission();
    PlayerInfo playerInfo = Game.GetPlayerInfo();
    int difficulty = mission.GetEffectiveDifficulty();
    // On playthrough 2 the difficulty drops by 30, on playthrough 3 by 60; any other index keeps
    // it unchanged.
    if (playerInfo.GetPlaythroughIndex() == 2)
      difficulty -= 30;
    else if (playerInfo.GetPlaythroughIndex() == 3)
      difficulty -= 60;
    // Each non-null node gets a seed 100 above the one before. Example: seed 11 after Init becomes
    // 12 here, so the nodes get 12, 112, 212.
    int nodeSeed = (int) this.UseMapSeed();
    foreach (HackNode hackNode in this.GetNodes())
    {
      if ((bool)hackNode)
      {
        hackNode.InitSecurityLevel(nodeSeed, mission.GetDifficultyMod());
        HackingControl._instance.SetEncounterForNode(difficulty, this.hackTheme, hackNode, nodeSeed);
        nodeSeed += 100;
      }
    }
    this.ClearCheck();
  }

  /// <summary>
  /// Unity's Random is shared by all code. Any extra or missing call here shifts every random
  /// result that follows it, including results outside this class.
  /// </summary>
  public virtual float UseMapSeed()
  {
    this.seed += 1f;
    Random.seed = (int) this.seed;
    return this.seed;
  }

  public virtual void ClearCheck()
  {
    foreach (HackNode hackNode in this.GetNodes())
    {
      if ((bool)hackNode)
        hackNode.ClearCheck(this.UseMapSeed());
    }
  }

  /// <summary>
  /// Counts one call, not one jack. Each jack takes a different port, which is then removed from
  /// the list. With more jacks than ports, the jacks left once the ports run out are not placed.
  /// </summary>
  public virtual void AddDataJacks(List<DataJack> jacks)
  {
    ++this.jackCount;
    if (this.Nodes_Ports.Count > 0)
    {
      int index = 0;
      foreach (DataJack dataJack in jacks)
      {
        // The seed advances once per list entry, even for null jacks or after the ports run out.
        // Example: with 3 ports and jacks [a, null, b], a takes one of 3 ports, the null entry
        // still advances the seed, and b takes one of the 2 ports left, leaving 1 port.
        this.UseMapSeed();
        if (dataJack && this.Nodes_Ports.Count > 0)
        {
          index = Random.Range(0, this.Nodes_Ports.Count);
          this.Nodes_Ports[index].AddDataJack(dataJack);
          // Removing the port means no port ever gets a second jack, even from a later call.
          this.Nodes_Ports.RemoveAt(index);
        }
      }
    }
    else
      ++this.FAIL_jackCount;
  }

  /// <summary>
  /// Places a trap on a security node that has no trap yet. When none are left, only the failure
  /// count rises and the trap is not placed.
  /// </summary>
  public virtual void AddTrap(TrapTriggerControl t)
  {
    ++this.secCount;
    if (this.Nodes_Security.Count > 0)
    {
      this.UseMapSeed();
      int index = Random.Range(0, this.Nodes_Security.Count);
      this.Nodes_Security[index].AddTrap(t);
      this.Nodes_Security.RemoveAt(index);
    }
    else
      ++this.FAIL_secCount;
  }

  /// <summary>
  /// Works like AddTrap, but uses the separate door list.
  /// </summary>
  public virtual void AddSecurityDoor(SecurityDoor d)
  {
    ++this.doorCount;
    if (this.Nodes_SecurityDoor.Count > 0)
    {
      this.UseMapSeed();
      int index = Random.Range(0, this.Nodes_SecurityDoor.Count);
      this.Nodes_SecurityDoor[index].AddSecurityDoor(d);
      this.Nodes_SecurityDoor.RemoveAt(index);
    }
    else
      ++this.FAIL_doorCount;
  }

  public virtual void AddCore(Room c)
  {
    if ((bool)Node_CPU)
      this.Node_CPU.AddCore(c);
    else
      Debug.Log("No Core node was found in the hackmap!");
  }
}
