using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Walks the player with moveAction. Walls and places off the world grid stop it, and any entry
/// in movementBlockers (a tool swing, an open dialogue) keeps it still. The location comes from
/// the location tiles under the player.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private static PlayerController _instance;

    public static PlayerController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerController>();
            }

            return _instance;
        }
    }

    public InputActionReference moveAction;
    public CharacterAnimation characterAnimation;
    [SerializeField] private float speed = 2.5f;

    public Vector2 input;
    public bool moving;
    public List<object> movementBlockers = new List<object>();

    public Action OnPlayerMoving = delegate { };
    public Action<Locations> OnLocationChanged = delegate { };

    private Locations location;

    /// <summary>
    /// OnLocationChanged fires only on a change.
    /// </summary>
    public Locations Location
    {
        get => location;
        set
        {
            if (location != value)
            {
                location = value;
                OnLocationChanged(location);
            }
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Start()
    {
        Location = WorldGrid.GetTileLocation(transform.position);
    }

    void Update()
    {
        input = moveAction.action.enabled ? moveAction.action.ReadValue<Vector2>() : Vector2.zero;
        if (movementBlockers.Count > 0) input = Vector2.zero;

        Vector3 start = transform.position;
        if (input != Vector2.zero)
        {
            // Each axis is tried on its own, so the player slides along a wall instead of sticking.
            Vector3 step = (Vector3)input.normalized * speed * Time.deltaTime;
            Vector3 position = start;
            if (CanWalk(position + new Vector3(step.x, 0, 0))) position.x += step.x;
            if (CanWalk(position + new Vector3(0, step.y, 0))) position.y += step.y;
            transform.position = position;

            characterAnimation.Direction = Utils.VectorToDirection(input);
        }

        moving = transform.position != start;
        characterAnimation.Moving = moving;

        if (moving)
        {
            OnPlayerMoving();
            Location = WorldGrid.GetTileLocation(transform.position);
        }
    }

    bool CanWalk(Vector3 position)
    {
        return WorldGrid.GetTileAtPosition(position, out WorldTile tile) && !tile.wall;
    }
}
