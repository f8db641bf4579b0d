/*
 * These classes drive a character's Animator from its facing direction and movement flag. Turning
 * toward a point or direction is deferred by a coroutine to the end of the frame before the
 * Direction setter runs. CharacterAnimation extends the setter: it mirrors the sprites
 * horizontally for Left and, when facing Up, swaps the sorting orders of the back, arms, hair,
 * hat, cloak and held-object layers. These layer orders are captured in Awake and restored for
 * every other direction. While interacting, it also faces the current interactable and clears the
 * interacting flag again in each LateUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimBase : MonoBehaviour
{
    [SerializeField] protected Animator animator;

    protected Direction direction;

    public virtual Direction Direction
    {
        get
        {
            return direction;
        }
        set
        {
            // The setter writes the Animator only when the value changes, so repeated assignments
            // cost nothing and subclass side effects do not repeat.
            if (Direction != value)
            {
                direction = value;
                animator.SetInteger("Direction", (int)Direction);
            }
        }
    }

    bool moving;
    public bool Moving
    {
        get
        {
            return moving;
        }
        set
        {
            if(moving != value)
            {
                moving = value;
                animator.SetBool("Moving", moving);
            }
        }
    }

    protected void SetTrigger(string name)
    {
        // Triggers are dropped rather than set when the animator's object is inactive or the
        // animator is disabled.
        if (animator.gameObject.activeSelf && animator.enabled)
        {
            animator.SetTrigger(name);
        }
    }

    public void LookAtObject(GameObject gameObject)
    {
        Vector2 pos = gameObject.transform.position;
        // Subtracting the parent surface's height gives the point below the object; an object at y
        // 5 on a surface of height 2 is aimed at as y 3.
        if (gameObject.transform.parent != null)
        {
            SurfaceSortOrder surface = gameObject.transform.parent.GetComponent<SurfaceSortOrder>();
            if (surface != null && surface.height > 0)
            {
                pos = new Vector2(pos.x, pos.y - surface.height);
            }
        }
        LookAt(pos);
    }

    public void LookAt(Vector2 position)
    {
        // The offset from this character to the target is turned into a direction only when the
        // coroutine resumes.
        StartCoroutine(LookCoroutine(position - new Vector2(transform.position.x, transform.position.y)));
    }

    public void LookDirection(Vector2 destDirectionVec)
    {
        Direction destDirection = Utils.VectorToDirection(destDirectionVec.normalized);
        // The comparison uses the current direction, so several calls in one frame each start a
        // coroutine and the last to resume wins.
        if(Direction != destDirection)
            StartCoroutine(LookCoroutine(destDirection));
    }

    public void LookDirection(Direction destDirection)
    {
        if (Direction != destDirection)
            StartCoroutine(LookCoroutine(destDirection));
    }

    /// <summary>
    /// Writes only the Animator parameter; the stored direction, sprite flip and sorting orders are
    /// left unchanged.
    /// </summary>
    public void SetDirection(Direction direction)
    {
        animator.SetInteger("Direction", (int)direction);
    }

    IEnumerator LookCoroutine(Vector2 vectorDirection)
    {
        // The facing change is applied after the current frame has finished rendering, not
        // immediately.
        yield return new WaitForEndOfFrame();

        vectorDirection.Normalize();

        Direction = Utils.VectorToDirection(vectorDirection);
    }

    IEnumerator LookCoroutine(Direction destDirection)
    {
        yield return new WaitForEndOfFrame();
        Direction = destDirection;
    }
}

public class CharacterAnimation : CharacterAnimBase
{
    [SerializeField] NPCHoldObject nPCHoldObject;

    public CharacterAnimator characterAnimator;
    public bool lookup;

    public GameObject sprites;

    CharacterCreator characterCreator;

    /// <summary>
    /// Sorting orders the layers had at Awake; SetSortOrdersNotUp restores them and SetSortOrdersUp
    /// derives the Up layout from them.
    /// </summary>
    int backStartOrder;
    int hairStartOrder;
    int cloakStartOrder;
    int hatStartOrder;
    int armStartOrder;

    public override Direction Direction
    {
        get
        {
            return base.Direction;
        }
        set
        {
            if (Direction != value)
            {
                base.Direction = value;
            
                // xTrans holds the unflipped x scale, so Left negates it and every other direction
                // restores it.
                if (Direction == Direction.Left)
                {
                    sprites.transform.localScale = sprites.transform.localScale.Replace(x: -xTrans);
                }
                else
                {
                    sprites.transform.localScale = sprites.transform.localScale.Replace(x: xTrans);
                }
                UpdateSortOrders();
            }
        }
    }

    private void Awake()
    {
        // The initial x scale is taken as the unflipped width for later mirroring.
        xTrans = sprites.transform.localScale.x;
        characterCreator = GetComponent<CharacterCreator>();
        hairStartOrder = characterCreator.hair.sortingOrder;
        backStartOrder = characterCreator.back.sortingOrder;
        cloakStartOrder = characterCreator.cloak.sortingOrder;
        hatStartOrder = characterCreator.hat.sortingOrder;
        armStartOrder = characterCreator.arms.sortingOrder;
    }

    void Start()
    {
        // The setter skips unchanged values, so the parameter is also written explicitly in case
        // the direction already equals Down.
        Direction = Direction.Down;
        animator.SetInteger("Direction", (int)Direction);
    }

    void CharacterChanged()
    {
        // SetSortOrdersUp reads the current arms order, so the start layout is restored first; the
        // non-Up branch ends on the start layout.
        if(Direction == Direction.Up)
        {
            SetSortOrdersNotUp();
            SetSortOrdersUp();
        }
        else
        {
            SetSortOrdersUp();
            SetSortOrdersNotUp();
        }
    }

    float xTrans;
    bool interacting;
    private void LateUpdate()
    {
        // The flag lasts only one frame, so SetInteracting(true) must be called every frame to
        // keep InteractRight on.
        if (interacting)
        {
            SetInteracting(false);
        }
    }

    void UpdateSortOrders()
    {
        if (Direction == Direction.Up)
        {
            SetSortOrdersUp();
        }
        // Restores the start layout only if the Up swap has changed the back order.
        if (Direction != Direction.Up && characterCreator.back.sortingOrder != backStartOrder)
        {
            SetSortOrdersNotUp();
        }
    }

    void SetSortOrdersUp()
    {
        // Swaps back and arms: with back 5 and arms 10, back becomes 10 and arms 5. This must
        // start from the start layout, because a second call in a row would leave both at 5.
        characterCreator.back.sortingOrder = characterCreator.arms.sortingOrder;
        characterCreator.arms.sortingOrder = backStartOrder;

        // Hair sits two above or below the back depending on hairOver, the hat one above the hair
        // and the cloak one above the arms.
        if (characterCreator.hairOver)
            characterCreator.hair.sortingOrder = characterCreator.back.sortingOrder + 2;
        else
            characterCreator.hair.sortingOrder = characterCreator.back.sortingOrder - 2;
        characterCreator.hat.sortingOrder = characterCreator.hair.sortingOrder + 1;
        characterCreator.cloak.sortingOrder = characterCreator.arms.sortingOrder + 1;

        if (nPCHoldObject != null)
        {
            // Facing up, the held object goes far behind the body; other directions put it at 150,
            // in front.
            nPCHoldObject.holdRightGroup.sortingOrder = -10;
        }
    }

    void SetSortOrdersNotUp()
    {
        characterCreator.arms.sortingOrder = armStartOrder;
        characterCreator.back.sortingOrder = backStartOrder;
        characterCreator.hair.sortingOrder = hairStartOrder;
        characterCreator.cloak.sortingOrder = cloakStartOrder;
        characterCreator.hat.sortingOrder = hatStartOrder;

        if (nPCHoldObject != null)
        {
            nPCHoldObject.holdRightGroup.sortingOrder = 150;
        }
    }

    public void ToolRight()
    {
        SetTrigger("ToolRight");
    }

    public void SetInteracting(bool interact)
    {
        interacting = interact;
        if (InteractObject.instance.currentInteract is MonoBehaviour)
        {
            Transform interactTransform = ((MonoBehaviour)InteractObject.instance.currentInteract).gameObject.transform;
            // Faces Left when the interactable lies left of the character, otherwise Down.
            if (interactTransform.position.x - transform.position.x < 0)
            {
                Direction = Direction.Left;
            } else
            {
                Direction = Direction.Down;
            }
        }

        animator.SetBool("InteractRight", interact);
    }

    public void Sit(Direction direction)
    {
        // Down plays SitDown, Up plays SitUp, and any other direction plays SitRight.
        if (direction == Direction.Down)
        {
            SetTrigger("SitDown");
        }
        else
        if (direction == Direction.Up)
        {
            SetTrigger("SitUp");
        }
        else
        {
            SetTrigger("SitRight");
        }
    }

    public void Stand()
    {
        SetTrigger("Stand");
    }

    public void Drink()
    {
        SetTrigger("Drink");
    }
}
