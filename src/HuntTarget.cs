/*
 * Moves a hunted objective across the navigation graph once per exploration turn, driven by the
 * state of its ObjectiveMarker. Hidden and Located targets step to a random free neighbouring node
 * and switch between those two states as the player enters or leaves LocatedRange. Alert makes the
 * target flee the player for a set number of turns before it returns to Located. Awake must run
 * first, because the other methods read the cached marker.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class HuntTarget : MonoBehaviour {
    public float LocatedRange = 1500;
    public int AlertCooldown = 8;
    
    private ObjectiveMarker _marker = null;

    private int _alertTurns = 0;

    /// <summary>
    /// A Disabled (captured) target matches no branch and stays put. With AlertCooldown 8, turns
    /// one to eight count 8 down to 0 and turn nine returns to Located.
    /// </summary>
    public virtual void OnExploreTurnOver() {
        if (_marker.GetState() == ObjectiveMarker.State.Hidden) {
            MoveRandomly();
            if (PlayerIsInRange()) {
                _marker.SetLocated();
                Debug.Log("Going Located!");
            }
        } else if (_marker.GetState() == ObjectiveMarker.State.Located) {
            MoveRandomly();
            if (!PlayerIsInRange()) {
                _marker.SetHidden();
                Debug.Log("Going Hidden!");
            }
        } else if (_marker.GetState() == ObjectiveMarker.State.Alerted) {
            MoveAwayFromPlayer();
            if (_alertTurns == 0) {
                _marker.SetLocated();
                Debug.Log("Alert over!  Going Located!");
            } else if (_alertTurns > 0) _alertTurns--;
        }
    }
    
    public virtual void Alert() {
        if (!IsCaptured() && PlayerIsInRange()) {
            _marker.SetAlerted();
            _alertTurns = AlertCooldown;
            Debug.Log("Player entered combat!  Going Alert!");
        }
    }
    
    /// <summary>
    /// Null is ignored, so Capture leaves the marker on its current node.
    /// </summary>
    public virtual void SetNode(NavNode node) {
        if (node != null) _marker.SetNode(node);
    }
    
    public virtual Room GetRoom() {
        return _marker.GetRoom();
    }
    
    public virtual bool IsCaptured() {
        return _marker.GetState() == ObjectiveMarker.State.Disabled;
    }
    
    public virtual void Capture() {
        SetNode(null);
        _marker.SetDisabled();
    }
    
    public virtual void Awake() {
        _marker = GetComponent<ObjectiveMarker>();
    }
    
    private bool PlayerIsInRange() {
        // Measures the straight-line distance from the player to the marker's node, and the
        // boundary itself counts as in range.
        return Vector3.Distance(PlayerControl.GetInstance().transform.position, _marker.GetNode().transform.position) <= LocatedRange;
    }
    
    private void MoveRandomly() {
        List<NavNode> nodes = _marker.GetNode().GetUnoccupiedAdjacentNodes();
        if (nodes.Count > 0 ) SetNode(nodes[UnityEngine.Random.Range(0, nodes.Count)]); 
    }
    
    private void MoveAwayFromPlayer() {
        // Candidates are the linked rooms other than the player's, plus the current room. The room
        // farthest from the player's room wins, and ties go to the earlier room. If the player's
        // room is the only link, the target does not move.
        Room currentRoom = _marker.GetRoom();
        Room playerRoom = PlayerControl.GetCurrentNavNode().GetRoom();
        List<Room> connected = currentRoom.GetLinkedRooms();
        if (connected.Contains(playerRoom)) connected.Remove(playerRoom);
        if (connected.Count > 0) {
            if (!connected.Contains(currentRoom)) connected.Add(currentRoom);
            Room room = null;
            float dist = -1;
            foreach (Room r in connected) {
                float d = Vector3.Distance(r.transform.position, playerRoom.transform.position);
                if (room == null || d > dist) {
                    room = r;
                    dist = d;
                }
            }
            if (room == currentRoom) return;
            List<Door> doors = room.GetDoors();
            NavNode exit = null;
            // The exit is the other linked node (index 0 or 1) of a door whose node lies in the
            // current room.
            foreach (Door d in doors) {
                for (int i = 0; i < d.linkedNodes.Count; i++) {
                    if (d.linkedNodes[i].GetRoom() == currentRoom) {
                        if (i == 0) {
                            exit = d.linkedNodes[1];
                        } else {
                            exit = d.linkedNodes[0];
                        }
                        break;
                    }
                }
                if (exit != null) {
                    break;
                }
            }
            // Pathfinding covers only the current room plus the exit, and the target moves one
            // step per turn.
            List<NavNode> foundNodes = currentRoom.GetNavNodes();
            foundNodes.Add(exit);
            Pathfinder pf = new Pathfinder();
            NavNode step = pf.FindStep(_marker.GetNode(), exit, foundNodes);
            SetNode(step);
        }
    }
}
