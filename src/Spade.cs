/*
 * Tool that tills or clears one farm tile per swing. Action checks the target tile, caches it
 * along with any FertileSoil already there, starts the tool animation and subscribes three
 * animator handlers. SpadeStart, SpadeAction and SpadeEnd then run at the animation's start, hit
 * and end, and each removes itself after its first call. The hit either places tilled earth or
 * destroys the existing soil. SpadeEnd clears isActioning so the next swing can start.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Item/Tool/Spade")]
public class Spade : Tool,IActionable
{
    [SerializeField] GameObject tilledEarthFillPrefab;
    bool isActioning;
    /// <summary>
    /// Cached in Action and read by SpadeAction on the hit frame. The result therefore lands on the
    /// tile that was aimed at when the swing began, even if the mouse has moved.
    /// </summary>
    Vector2 tilePosition;
    FertileSoil soil;

    public bool Action()
    {
        // isActioning blocks a second swing until SpadeEnd clears it, so the animator handlers are
        // never subscribed twice and a click during a swing keeps the cached tile for the hit frame.
        if (isActioning) return false;
        // Snaps the mouse position to its tile centre. The distance check uses that centre, while
        // the farmable test uses the raw mouse position.
        tilePosition = WorldGrid.GetTileCentrePosition(CommonReferences.instance.mouseWorldPosition);
        if (IsValidDistance(tilePosition) && WorldGrid.IsFarmableTile(CommonReferences.instance.mouseWorldPosition))
        {
            // A tile that already has FertileSoil is cached so the hit removes it. Otherwise soil
            // is null and the hit creates tilled earth.
            if (IsFertileSoilAtPosition(tilePosition))
            {
                soil = WorldGrid.GetTileComponentAtPosition<FertileSoil>(tilePosition);
            }
            else
            {
                soil = null;
            }
            PlayerController.instance.characterAnimation.ToolRight();
            isActioning = true;
            PlayerController.instance.characterAnimation.characterAnimator.OnToolStart += SpadeStart;
            PlayerController.instance.characterAnimation.characterAnimator.OnToolHit += SpadeAction;
            PlayerController.instance.characterAnimation.characterAnimator.OnToolEnd += SpadeEnd;
            PlayerController.instance.characterAnimation.LookAt(CommonReferences.instance.mouseWorldPosition);
            // Returns true only when a swing started. Targets that are out of range or not
            // farmable return false without touching the animator.
            return true;
        }
        return false;
    }

    void SpadeStart()
    {
        HeldTools.instance.spadeRight.SetActive(true);
        // Added to movementBlockers so the player cannot move during the swing. SpadeEnd removes
        // it.
        PlayerController.instance.movementBlockers.Add(this);
        PlayerController.instance.characterAnimation.characterAnimator.OnToolStart -= SpadeStart; ;
    }

    void SpadeAction()
    {
        if (soil == null)
        {
            // Placed at the cached tile centre, using the prefab's own rotation.
            Instantiate(CommonReferences.instance.tilledEarthPrefab, tilePosition, CommonReferences.instance.tilledEarthPrefab.transform.rotation);
        }
        else
        {
            Destroy(soil.gameObject);
        }
        // The int overload of Random.Range excludes its upper bound, so the index falls between 0
        // and Length minus 1.
        Sound.instance.PlayOneShotRandomPitch(Sound.instance.shovel[Random.Range(0, Sound.instance.shovel.Length)]);
        // Unsubscribing here makes the hit run once per swing, even if the animator fires
        // OnToolHit again.
        PlayerController.instance.characterAnimation.characterAnimator.OnToolHit-= SpadeAction;
    }

    void SpadeEnd()
    {
        HeldTools.instance.spadeRight.SetActive(false);
        PlayerController.instance.movementBlockers.Remove(this);
        PlayerController.instance.characterAnimation.characterAnimator.OnToolEnd -= SpadeEnd; ;
        // Cleared last, so Action accepts the next swing only after this one has finished.
        isActioning = false;
    }

    void CheckLinks(Vector3 tilePosition)
    {
        bool up = IsFertileSoilAtPosition(tilePosition + new Vector3(0, 0.5f, 0));
        bool down = IsFertileSoilAtPosition(tilePosition + new Vector3(0, -0.5f, 0));
        bool right = IsFertileSoilAtPosition(tilePosition + new Vector3(0.5f, 0, 0));
        bool left = IsFertileSoilAtPosition(tilePosition + new Vector3(-0.5f, 0, 0));

        bool upRight = IsFertileSoilAtPosition(tilePosition + new Vector3(0.5f, 0.5f, 0));
        bool upLeft = IsFertileSoilAtPosition(tilePosition + new Vector3(-0.5f, 0.5f, 0));

        bool downRight = IsFertileSoilAtPosition(tilePosition + new Vector3(0.5f, -0.5f, 0));
        bool downLeft = IsFertileSoilAtPosition(tilePosition + new Vector3(-0.5f, -0.5f, 0));

        //Upper
        if (up)
        {
            Instantiate(tilledEarthFillPrefab, tilePosition + new Vector3(0, 0.25f,0), tilledEarthFillPrefab.transform.rotation);
        }
        if (down)
        {
            Instantiate(tilledEarthFillPrefab, tilePosition + new Vector3(0, -0.25f, 0), tilledEarthFillPrefab.transform.rotation);
        }
        if (right)
        {
            Instantiate(tilledEarthFillPrefab, tilePosition + new Vector3(0.25f, 0,0), tilledEarthFillPrefab.transform.rotation);
        }
        if (left)
        {
            Instantiate(tilledEarthFillPrefab, tilePosition + new Vector3(-0.25f, 0, 0), tilledEarthFillPrefab.transform.rotation);
        }


        if (up && right && upRight)
        {
            Instantiate(tilledEarthFillPrefab, tilePosition + new Vector3(0.25f, 0.25f, 0), tilledEarthFillPrefab.transform.rotation);
        }
        if (up && left && upLeft)
        {
            Instantiate(tilledEarthFillPrefab, tilePosition + new Vector3(-0.25f, 0.25f, 0), tilledEarthFillPrefab.transform.rotation);
        }


        //Lower
        if (down && right && downRight)
        {
            Instantiate(tilledEarthFillPrefab, tilePosition + new Vector3(0.25f, -0.25f, 0), tilledEarthFillPrefab.transform.rotation);
        }
        if (down && left && downLeft)
        {
            Instantiate(tilledEarthFillPrefab, tilePosition + new Vector3(-0.25f, -0.25f, 0), tilledEarthFillPrefab.transform.rotation);
        }
    }

    /// <summary>
    /// Any FertileSoil component found on the grid at the position counts as soil.
    /// </summary>
    bool IsFertileSoilAtPosition(Vector3 tilePosition)
    {
        return WorldGrid.GetTileComponentAtPosition<FertileSoil>(tilePosition) != null;
    }
}
