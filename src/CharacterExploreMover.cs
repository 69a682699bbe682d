/*
 * Moves a character figure between NavNodes on the exploration map, tracking which node it
 * occupies and interpolating its position over frames. MoveTo checks CanMoveTo and then StartMove,
 * which claims the target node at once. Update then calls Move every frame until the lerp reaches
 * 1, and FinishMove clears the moving flag and notifies the game for the player. SetCurrentNode
 * and Teleport place the figure instantly. Speed overrides cache and later restore MoveSpeedMod.
 */
using UnityEngine;

/*
 *
 * Used to allow the Player to move to exploration nodes.
 *
 */
[System.Serializable]
public class CharacterExploreMover : MonoBehaviour
{
	// This sets an offset for the gameObject (figure) in relation to the node
	public Vector3 PositionOffset = new Vector3 (0f, 55f, 0f);
	/// <summary>
	/// The fraction of a hop covered per second; at 0.49 a hop takes about 1/0.49 ≈ 2.04 seconds.
	/// </summary>
	public float MoveSpeedMod = 0.49f;
    /// <summary>
    /// Used by ClearOverrideSpeed when no speed was cached.
    /// </summary>
    private float MoveSpeedBase = 2.5f;

	Character _character;

    NavNode _currentNode;
    NavNode _moveOrigin;
    NavNode _moveTarget;
    private float _moveLerp;

	Enemy_AI_Explore ai;

    private bool isMoving;

    public bool isPlayer;

    /// <summary>
    /// Zero means no override is cached.
    /// </summary>
    private float cacheMoveSpeedMod;

    private float overrideSpeedMod;    

    /// <summary>
    /// Only the first override caches the speed, so stacked overrides restore the original.
    /// Starting from 0.49, SetOverrideSpeed(2), then SetOverrideSpeed(3), then ClearOverrideSpeed
    /// gives back 0.49.
    /// </summary>
    public virtual void SetOverrideSpeed(float s) {
        if (cacheMoveSpeedMod == 0) {
            cacheMoveSpeedMod = MoveSpeedMod;
        }
        MoveSpeedMod = s;
    }

    /// <summary>
    /// With nothing cached, including a cached speed of 0, this sets MoveSpeedBase (2.5) rather
    /// than leaving the speed as it is.
    /// </summary>
    public virtual void ClearOverrideSpeed() {
        if (cacheMoveSpeedMod > 0) {
            MoveSpeedMod = cacheMoveSpeedMod;
        } else {
            MoveSpeedMod = MoveSpeedBase;
        }
        cacheMoveSpeedMod = 0;
    }

    /// <summary>
    /// Mob characters copy the player mover's speed so both move at the same rate. They also look
    /// up their explore AI, which node occupancy updates rely on.
    /// </summary>
    public virtual void SetCharacter (Character character)
	{
        bool isMob = true;
		_character = character;
		if (_character.isMob == isMob) {
            if (PlayerControl.GetInstance()) {
                MoveSpeedMod = PlayerControl.GetInstance().Mover.MoveSpeedMod;
            }
			ai = _character.gameObject.GetComponent<Enemy_AI_Explore>();
		}        
    }    

    public virtual NavNode GetMoveTarget() {
        return _moveTarget;
    }

    public virtual NavNode GetMoveOrigin() {
        return _moveOrigin;
    }

    public virtual void SetCurrentNode(NavNode node)
    {
		SetCurrentNode (node, false);
	}    
	/// <summary>
	/// FinishMove first cancels any hop in progress, so Update won't lerp the figure away from the
	/// placed node. The old node is then exited and its AI occupant cleared before the figure snaps
	/// to the new node. force is passed through to EnterNode.
	/// </summary>
	public virtual void SetCurrentNode(NavNode node, bool force)
	{
		FinishMove ();
		// Non-player movers fetch their AI lazily here if they don't have it yet.
		if (!ai && !isPlayer) {
			ai = GetCharacter().gameObject.GetComponent<Enemy_AI_Explore>();
		}
        if (_currentNode != null)
		{
			_currentNode.ExitNode(GetCharacter());
			_currentNode.SetOccupyingAI(null);
        }        
        transform.position = node.transform.position + this.PositionOffset;
        _currentNode = node;
		if (ai != null) {
			node.SetOccupyingAI(ai);
		}
		node.EnterNode(GetCharacter(), force);
    }

    /// <summary>
    /// A player mover with no character adopts the first selected party member.
    /// </summary>
    public virtual Character GetCharacter() {
		if (!_character && isPlayer) {
			SetCharacter (Game.GetPlayerInfo().Party.GetSelectedCharacters()[0]);
		}
        return _character;
    }

    /// <summary>
    /// If no node is set, it is resolved lazily to the nearest unoccupied node to the figure's
    /// current position.
    /// </summary>
    public virtual NavNode GetCurrentNode()
	{
        if (!_currentNode)
		{
			_currentNode = Game.GetMap().FindNearestUnoccupiedNodeTo(this.gameObject.transform.position);
        }
        return _currentNode;
    }

    /// <summary>
    /// When the starting node is unknown, this call only resolves _currentNode and returns false
    /// without moving, so a retry can succeed.
    /// </summary>
    public virtual bool MoveTo(NavNode targetNode)
    {
        bool succeeded = false;
        if (_currentNode == null) {
			_currentNode = Cartographer.FindNearestNodeTo(this.gameObject.transform.position);
            Debug.LogError("We're trying to move between nodes, but we don't know what node we're starting from.");

        }   else if (this.CanMoveTo(targetNode)) {
            this.StartMove(_currentNode, targetNode);
            succeeded = true;
        }

        return succeeded;
    }

    public virtual bool IsMoving() {
        return isMoving;
    }

    public virtual void Update() {
        if (isMoving) {
            Move();
        }
    }

    /// <summary>
    /// Rejects a target that is null, the current node, occupied, blocked for entry from this
    /// direction, or behind a locked door. Every other target is allowed.
    /// </summary>
    public virtual bool CanMoveTo(NavNode targetNode) {
        int result;
        if (targetNode == null) {
            result = 0;
        } else if (targetNode == _currentNode) {
            result = 0;
        } else if (targetNode.IsOccupied()) {
            result = 0;
        } else {

			if ( _currentNode && targetNode ) {
				// A horizontal unit direction from the target toward the current node. A current
				// node at (10,0,0) and a target at (0,0,0) give (1,0,0).
				Vector3 enterDir = _currentNode.transform.position - targetNode.transform.position;
				enterDir.y = 0;
				enterDir.Normalize();
				if (targetNode.CheckBlockedMovement_Enter(enterDir)) {
					return false;
				}
            }
            if (targetNode) {
                Door doorToNextNode = targetNode.GetDoorTo(_currentNode);
                bool doorIsLocked = doorToNextNode;
                if (doorIsLocked && doorToNextNode.isLocked) {
                    result = 0;
                    return result == 1;
                }
            }
            result = 1;
        }
        return result == 1;
    }

    /// <summary>
    /// _currentNode switches to the target at the start of the hop, so occupancy moves before the
    /// figure arrives. Update animates the position afterward.
    /// </summary>
    private void StartMove(NavNode startNode, NavNode targetNode)
    {
        _moveOrigin = startNode;
        _moveTarget = targetNode;
        _currentNode = targetNode;
        _moveOrigin.ExitNode(GetCharacter());
		if (ai != null) {
			_moveOrigin.SetOccupyingAI(null);
			_moveTarget.SetOccupyingAI(ai);
		}
		_moveTarget.EnterNode(GetCharacter());
        this.enabled = true;
        isMoving = true;
        _moveLerp = 0f;
    }
	/// <summary>
	/// Does the same node bookkeeping as StartMove but sets the position immediately. It does not
	/// start a hop and does not call FinishMove.
	/// </summary>
	public virtual void Teleport(NavNode startNode, NavNode targetNode)
	{
		if (!startNode) return;
		if (!targetNode) return;
		if (startNode == targetNode) return;

		_moveOrigin = startNode;
		_moveTarget = targetNode;
		_currentNode = targetNode;
		_moveOrigin.ExitNode(GetCharacter());
		if (ai != null) {
			_moveOrigin.SetOccupyingAI(null);
			_moveTarget.SetOccupyingAI(ai);
		}
		_moveTarget.EnterNode(GetCharacter());
		this.enabled = true;

		this.gameObject.transform.position = _moveTarget.transform.position + this.PositionOffset;
	}
    private void Move()
    {        
		if (ai) {
			if (ai.IsFast) {
				// A fast AI moves at 1.5 times speed, so 0.49 becomes 0.735, about 1.36 seconds
				// per hop.
				_moveLerp += Time.deltaTime * (MoveSpeedMod*1.5f);
			}	else {
				_moveLerp += Time.deltaTime * MoveSpeedMod;
			}
		} else {
			_moveLerp += Time.deltaTime * MoveSpeedMod;
		}
        // Clamping keeps the figure from overshooting the target on a long frame.
        _moveLerp = Mathf.Clamp01(_moveLerp);
        Vector3 vectorOrigin = _moveOrigin.transform.position + this.PositionOffset;
        Vector3 vectorTarget = _moveTarget.transform.position + this.PositionOffset;
        
		// SmoothStep eases each hop in and out; otherwise the figure moves at constant speed.
		if (doSmoothLerp) {
			this.gameObject.transform.position = Vector3.Lerp(vectorOrigin, vectorTarget, Mathf.SmoothStep(0f, 1f, _moveLerp));
		} else {
			this.gameObject.transform.position = Vector3.Lerp(vectorOrigin, vectorTarget, _moveLerp);
		}


        if (_moveLerp >= 1f)
        {
            this.gameObject.transform.position = vectorTarget;
            FinishMove();
        }
    }

	public bool doSmoothLerp = false;

    /// <summary>
    /// Runs when a hop completes and on every SetCurrentNode call, so the player's move-end notice
    /// fires in both cases.
    /// </summary>
    private void FinishMove()
    {
        isMoving = false;
        _moveLerp = 0f;
        if (isPlayer) {
            Game.OnPlayerMovedEnd();
        }        
    }
}
