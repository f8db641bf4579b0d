/*
 * Static helpers used across the game: choosing an English article, nearest-object searches,
 * picking components under the mouse in sprite draw order, grid and modulo arithmetic, four-way
 * direction conversions, array helpers, and the click handlers that move items out of a slot into
 * the inventories. The mouse-picking methods share one pipeline. OverlapPointWithOrder collects
 * the colliders at a point, CreateOrderingInfo turns those with a SpriteRenderer into sorted
 * OrderingInfo entries, and the callers then scan that order for the requested component type.
 * Apart from the vowel list built once in the static constructor, no state is kept.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;
using UnityEngine.InputSystem;

public static class Utils
{
    /// <summary>
    /// Holds the five vowels in both cases; AOrAn checks only the first character against it.
    /// </summary>
    static List<char> vowel;

    static Utils()
    {
        List<char> vowelList = new List<char>();
        vowelList.Add('a');
        vowelList.Add('e');
        vowelList.Add('i');
        vowelList.Add('o');
        vowelList.Add('u');
        vowelList.Add('A');
        vowelList.Add('E');
        vowelList.Add('I');
        vowelList.Add('O');
        vowelList.Add('U');

        vowel = vowelList;
    }

    public static string AOrAn(string name)
    {
        // Null or empty names get "a". Otherwise only the first letter decides, so the choice
        // follows spelling rather than sound: "hour" gives "a" and "unicorn" gives "an".
        if (string.IsNullOrEmpty(name) || name.Length == 0) return "a";

        if (vowel.Contains(name[0])) return "an";

        return "a";
    }

    /// <summary>
    /// Extension that returns the element whose transform is nearest to me in straight-line
    /// distance, or null for a null or empty array or a null me. Ties keep the earlier element,
    /// because only a strictly smaller distance replaces the current best.
    /// </summary>
    public static T FindClosest<T>(this T[] monos, Transform me) where T : MonoBehaviour
    {
        if (monos == null || monos.Length == 0 || me == null) return null;
        T closest = monos[0];
        float closestDistance = Vector3.Distance(closest.transform.position, me.position);
        for (int i = 1; i < monos.Length; i++)
        {
            float d = Vector3.Distance(monos[i].transform.position, me.position);
            if (d < closestDistance)
            {
                closestDistance = d;
                closest = monos[i];
            }
        }

        return closest;
    }

    public static Vector3 FindClosest(Vector3[] positions, Vector3 me)
    {
        // A null or empty array yields Vector3.zero, which callers cannot tell apart from a real
        // point at the origin.
        if (positions == null || positions.Length == 0) return Vector3.zero;
        if (positions.Length == 1) return positions[0];

        Vector3 closest = positions[0];
        float closestDistance = Vector3.Distance(closest, me);
        for (int i = 1; i < positions.Length; i++)
        {
            float d = Vector3.Distance(positions[i], me);
            if (d < closestDistance)
            {
                closestDistance = d;
                closest = positions[i];
            }
        }

        return closest;
    }

    /// <summary>
    /// Returns the first enabled T on the colliders under the mouse, scanning in the order
    /// CreateOrderingInfo produced. T has no constraint, so components that are not MonoBehaviours
    /// become null in the as-cast and are skipped.
    /// </summary>
    public static MonoBehaviour GetMonoAtMouse<T>()
    {
        // This call returns null when nothing with a SpriteRenderer is under the mouse, hence the
        // null-conditional ToArray.
        List<OrderingInfo> infos = OverlapPointWithOrder(CommonReferences.instance.mouseWorldPosition, Vector2.zero, Physics2D.DefaultRaycastLayers);
        OrderingInfo[] orderedInfos = infos?.ToArray();
        if (orderedInfos == null || orderedInfos.Length == 0) return null;

        for (int i = 0; i < orderedInfos.Length; i++)
        {
            MonoBehaviour mono = orderedInfos[i].gameObject.GetComponent<T>() as MonoBehaviour;
            if (mono != null && mono.enabled == true)
                return mono;
        }

        return null;
    }

    /// <summary>
    /// Collects every enabled T from every hit object in sorted order, so one object can add
    /// several entries. Returns null when nothing was hit, but an empty array when the hits carry
    /// no matching component.
    /// </summary>
    public static MonoBehaviour[] GetMonosAtMouse<T>()
    {
        List<OrderingInfo> infos = OverlapPointWithOrder(CommonReferences.instance.mouseWorldPosition, Vector2.zero, Physics2D.DefaultRaycastLayers);
        OrderingInfo[] orderedInfos = infos?.ToArray();
        if (orderedInfos == null || orderedInfos.Length == 0) return null;

        List<MonoBehaviour> monos = new List<MonoBehaviour>();
        for (int i = 0; i < orderedInfos.Length; i++)
        {
            T[] components = orderedInfos[i].gameObject.GetComponents<T>();
            foreach (var component in components)
            {
                MonoBehaviour mono = component as MonoBehaviour;
                if (mono != null && mono.enabled == true)
                    monos.Add(mono);
            }
        }

        return monos.ToArray();
    }

    public static T GetMonoAtPoint<T>(Vector2 point, int layerMask = Physics2D.DefaultRaycastLayers) where T : MonoBehaviour
    {
        // Unlike the mouse variants, this uses the raw OverlapPointAll result with no sprite
        // ordering and no enabled check, and returns the first collider that carries T.
        IEnumerable<Collider2D> colliders = Physics2D.OverlapPointAll(point, layerMask);
        foreach (var collider in colliders)
        {
            T mono = collider.GetComponent<T>();
            if (mono != null)
            {
                return mono;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when there are no colliders, and also when none of them has a SpriteRenderer,
    /// so callers never receive an empty list.
    /// </summary>
    private static List<OrderingInfo> OverlapPointWithOrder(Vector2 point, Vector2 direction, int layerMask = Physics2D.DefaultRaycastLayers)
    {
        Collider2D[] cols = Physics2D.OverlapPointAll(point, layerMask);
        if (cols.Length != 0)
        {
            List<OrderingInfo> orderedInfos = CreateOrderingInfo(cols);

            if (orderedInfos.Count == 0)
            {
                return null;
            }

            return orderedInfos;
        }

        return null;
    }

    /// <summary>
    /// Lets a singleton decide whether to keep itself. Returns true when nothing is stored yet or
    /// the stored instance is this object, and returns false with an error log for a second copy.
    /// </summary>
    public static bool CheckSingleton(MonoBehaviour staticInstance, MonoBehaviour yourInstance)
    {
        if (staticInstance == null) return true;

        if (staticInstance != yourInstance)
        {
            Debug.LogError("Duplicate instance of singleton on gameobject" + yourInstance.name);
            return false;
        }

        return true;
    }

    public static T ArrayGetValue<T>(this T[] array, int index)
    {
        // Reads with a bounds check, giving default(T) when index is at or past the end; index 3
        // on a three-element array gives default.
        if (index + 1 > array.Length)
        {
            return default;
        } else
        {
            return array[index];
        }
    }

    public static float RoundToGrid(float f)
    {
        // Snaps to the nearest half unit: 1.3 doubles to 2.6, rounds to 3 and halves to 1.5.
        return Mathf.Round(f * 2f) / 2f;
    }

    public static int Mod(int x, int m)
    {
        // C# % keeps the sign of x, so -3 % 5 is -3; adding m gives 2, which puts the result in
        // 0..m-1 for positive m.
        int r = x % m;
        return r < 0 ? r + m : r;
    }

    /// <summary>
    /// Trims x in place to a multiple of m and returns the part that was cut: x = 17, m = 5 leaves
    /// x = 15 and returns 2. For negative x the remainder is negative, so -7 becomes -5.
    /// </summary>
    public static int RemoveModRemainder(ref int x, int m)
    {
        int r = x % m;
        x -= r;
        return r;
    }

    /// <summary>
    /// Unsigned form of the same trim; with no negative values, x always ends at or below its
    /// starting value.
    /// </summary>
    public static ulong RemoveModRemainderLong(ref ulong x, ulong m)
    {
        ulong r = x % m;
        x -= r;
        return r;
    }

    public static Direction VectorToDirection(Vector2 vector)
    {
        // SignedAngle from vector to up is positive when vector lies clockwise of up: (1, 0) gives
        // 90 and (1, 1) gives 45, and both map to Right. Up covers only the open range -30..30.
        // The 30 and 150 boundaries belong to Right, -30 and -150 belong to Left, and anything
        // beyond ±150 is Down.
        float angle = Vector2.SignedAngle(vector, Vector2.up);
        if (angle > -30f && angle < 30f)
        {
            return Direction.Up;
        }
        else if (angle >= 30 && angle <= 150)
        {
            return Direction.Right;
        }
        else if (angle >= -150f && angle <= -30f)
        {
            return Direction.Left;
        }
        else
        {
            return Direction.Down;
        }
    }

    /// <summary>
    /// Turns a quarter step clockwise: Up to Right to Down to Left and back to Up. The final else
    /// handles Right.
    /// </summary>
    public static Direction RotateDirectionClockwise(Direction direction)
    {
        if (direction == Direction.Up)
        {
            return Direction.Right;
        }
        else if (direction == Direction.Down)
        {
            return Direction.Left;
        }
        else if (direction == Direction.Left)
        {
            return Direction.Up;
        }
        else
        {
            return Direction.Down;
        }
    }

    /// <summary>
    /// Inverse of RotateDirectionClockwise; the final else sends Right to Up.
    /// </summary>
    public static Direction RotateDirectionAntiClockwise(Direction direction)
    {
        if (direction == Direction.Up)
        {
            return Direction.Left;
        }
        else if (direction == Direction.Down)
        {
            return Direction.Right;
        }
        else if (direction == Direction.Left)
        {
            return Direction.Down;
        }
        else
        {
            return Direction.Up;
        }
    }

    /// <summary>
    /// Builds the draw-order list used for mouse picking. Colliders without a SpriteRenderer on the
    /// same object are dropped, and the rest become OrderingInfo through an implicit conversion
    /// from SpriteRenderer.
    /// </summary>
    private static List<OrderingInfo> CreateOrderingInfo(Collider2D[] colliders)
    {
        List<OrderingInfo> sortOrders = new List<OrderingInfo>();
        Dictionary<SortingGroup, List<OrderingInfo>> sortingGroups = new Dictionary<SortingGroup, List<OrderingInfo>>();
        OrderingInfo orderingInfo;
        foreach (var collider in colliders)
        {
            SpriteRenderer spriteRenderer = collider.gameObject.GetComponent<SpriteRenderer>();
            if (spriteRenderer == null)
            {
                continue;
            }

            orderingInfo = spriteRenderer;
            // Sprites under a SortingGroup are gathered per group, because the group's settings,
            // not each sprite's, place them against sprites outside it.
            SortingGroup group = collider.GetComponentInParent<SortingGroup>();
            if (group)
            {
                if (sortingGroups.ContainsKey(group))
                {
                    sortingGroups[group].Add(orderingInfo);
                } else
                {
                    List<OrderingInfo> list = new List<OrderingInfo>();
                    list.Add(orderingInfo);
                    sortingGroups.Add(group, list);
                }

            } else
            {
                sortOrders.Add(orderingInfo);
            }
        }

        IComparer <OrderingInfo> comparer = new OrderingInfoComparer();

        // Each group is first sorted internally. Every member then takes the group's sorting layer
        // value, sorting order and transform y, so against other entries the members are judged by
        // the group's values. Where members compare equal, the final sort keeps the order set
        // here.
        foreach (SortingGroup sortingGroup in sortingGroups.Keys)
        {
            List<OrderingInfo> list = sortingGroups[sortingGroup];
            list.Sort(comparer);

            for (int i = 0, length = list.Count; i < length; i++)
            {
                OrderingInfo info = list[i];
                info.layer = SortingLayer.GetLayerValueFromID(sortingGroup.sortingLayerID);
                info.sortingOrder = sortingGroup.sortingOrder;
                info.y = sortingGroup.transform.position.y;
                sortOrders.Add(info);
            }
        }

        // The sort is stable: an element moves only past neighbours the comparer ranks as exactly
        // 1 greater, so entries that compare equal keep their insertion order.
        InsertionSort<OrderingInfo>(ref sortOrders, comparer);
        return sortOrders;
    }

    /// <summary>
    /// Public array form of the same stable insertion sort. The comparer must return exactly 1 for
    /// out-of-order pairs, since the while test checks for that value alone.
    /// </summary>
    public static void InsertionSort<T>(ref T[] list, IComparer<T> comparer)
    {
        int length = list.Length;
        for (int i = 1; i < length; i++)
        {
            T x = list[i];
            int j = i - 1;

            while (j >= 0 && comparer.Compare(list[j], x) == 1)
            {
                list[j + 1] = list[j];
                j--;
            }
            list[j + 1] = x;
        }
    }

    /// <summary>
    /// Acts only when the mouse holds nothing and left Shift is not pressed. The slot's item goes
    /// to Inventory if the inventory window is open; otherwise it goes to the action bar, then to
    /// Inventory. Only after a container accepts it does the click sound play and RemoveItem run;
    /// if no container accepts it, nothing changes.
    /// </summary>
    public static void SlotLeftClicked(SlotUI slotUI)
    {
        if (MouseSlot.instance.slot.IsSlotEmpty())
        {
            if (slotUI.Slot?.itemInstance != null && !Keyboard.current.leftShiftKey.isPressed)
            {
                // If the window is open but Inventory refuses the item, the else-if still tries
                // the action bar and then Inventory once more.
                if (InventoryUI.instance.Open && Inventory.instance.AddItemInstance(slotUI.Slot.itemInstance))
                {
                    Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickPos), true, null, null, 0.5f);
                    slotUI.Slot.RemoveItem();
                }
                else if (ActionBarInventory.instance.AddItemInstance(slotUI.Slot.itemInstance) || Inventory.instance.AddItemInstance(slotUI.Slot.itemInstance))
                {
                    Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickPos), true, null, null, 0.5f);
                    slotUI.Slot.RemoveItem();
                }

            }
        }
    }

    public static void SlotRightClicked(Slot slot)
    {
        if (slot != null && slot.itemInstance != null)
        {
            // Stack is read once before the loop, so the number of passes stays fixed even if
            // RemoveItem changes slot.Stack; each pass moves one item with the same container
            // preference as SlotLeftClicked.
            int stack = slot.Stack;
            for (int i = 0; i < stack; i++)
            {
                if (InventoryUI.instance.Open && Inventory.instance.AddItemInstance(slot.itemInstance))
                {
                    slot.RemoveItem();
                }
                else if(ActionBarInventory.instance.AddItemInstance(slot.itemInstance) || Inventory.instance.AddItemInstance(slot.itemInstance))
                {
                    slot.RemoveItem();
                }
            }

            // The uiClickNeg sound plays once after the loop, whether or not any item moved.
            Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickNeg), true, null, null, 0.5f);
        }
    }

    /// <summary>
    /// List form of the array InsertionSort, sorting in place through the indexer;
    /// CreateOrderingInfo uses it.
    /// </summary>
    static void InsertionSort<T>(ref List<T> list, IComparer<T> comparer)
    {
        int length = list.Count;
        for (int i = 1; i < length; i++)
        {
            T x = list[i];
            int j = i - 1;

            while (j >= 0 && comparer.Compare(list[j], x) == 1)
            {
                list[j + 1] = list[j];
                j--;
            }
            list[j + 1] = x;
        }
    }

    /// <summary>
    /// Maps each direction to its unit vector; Down falls to the else branch, so any other value
    /// also yields Vector2.down.
    /// </summary>
    public static Vector2 DirectionToVector(Direction direction)
    {
        if (direction == Direction.Up)
        {
            return Vector2.up;
        }
        else if (direction == Direction.Left)
        {
            return Vector2.left;
        }
        else if (direction == Direction.Right)
        {
            return Vector2.right;
        }
        else
        {
            return Vector2.down;
        }
    }

    /// <summary>
    /// The else branch maps Down to Up.
    /// </summary>
    public static Direction OppositeDirection(Direction direction)
    {
        if (direction == Direction.Up)
        {
            return Direction.Down;
        }
        else if (direction == Direction.Left)
        {
            return Direction.Right;
        }
        else if (direction == Direction.Right)
        {
            return Direction.Left;
        }
        else
        {
            return Direction.Up;
        }
    }

    public static T RandomArray<T>(this T[] array)
    {
        // A null or empty array gives default(T), and a single element is returned without a
        // random draw. With int bounds, Random.Range excludes the upper bound, so the index falls
        // in 0..Length-1.
        if (array == null)
        {
            return default(T);
        }
        else if (array.Length == 0)
        {
            return default(T);
        }
        else if(array.Length == 1)
        {
            return array[0];
        }
        else
        {
            return array[Random.Range(0, array.Length)];
        }
    }

    /// <summary>
    /// True when every element of sub occurs in super by Equals, through Array.IndexOf. Duplicates
    /// in sub need only one match. An empty sub is a subset of any non-null super, and a null array
    /// is a subset only of another null.
    /// </summary>
    public static bool CheckSubSet<T>(T[] super, T[] sub)
    {
        if (sub == null && super == null)
        {
            return true;
        }
        else if (sub == null && super != null)
        {
            return false;
        }
        else if (sub != null && super == null)
        {
            return false;
        }

        for (int i = 0; i < sub.Length; i++)
        {
            if (Array.IndexOf(super, sub[i]) < 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// This is a coroutine, so it does nothing until passed to StartCoroutine; toDestroy may be a
    /// component or a whole GameObject.
    /// </summary>
    public static IEnumerator DestroyAfterTime<T>(T toDestroy, float time) where T : UnityEngine.Object
    {
        // Waits in unscaled time, so pausing via timeScale does not delay it.
        yield return new WaitForSecondsRealtime(time);
        UnityEngine.Object.Destroy(toDestroy);
    }

    /// <summary>
    /// Gets display string for input action
    /// </summary>
    public static string GetDisplayString(this InputActionReference inputAction, bool colour = true)
    {
        // With colour on, the binding text is wrapped in rich-text color tags, which only take
        // effect in text components that parse rich text.
        return  (colour ? "<color=#A45D20>" : "") + inputAction.action.GetBindingDisplayString() + (colour ? "</color>" : "");
    }

    /// <summary>
    /// Null-safe equality: two nulls are equal and one null is not. Otherwise a.Equals(b) decides,
    /// so the result follows a's own Equals override.
    /// </summary>
    public static bool Compare(object a, object b)
    {
        if (a != null)
        {
            return a.Equals(b);
        }
        else if (b == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks if locations is within tavern
    /// </summary>
    public static bool IsTavernLocation(this Locations location)
    {
        // Four locations count as tavern: Tavern, Bedroom, CraftingRoom and Hallway. Every other
        // value returns false.
        return location == Locations.Tavern || location == Locations.Bedroom || location == Locations.CraftingRoom || location == Locations.Hallway;
    }
}
