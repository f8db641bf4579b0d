/*
 * Plays a random footstep sound matching the ground under the moving player, at most once per
 * cooldown.
 */
using UnityEngine;

public class Footsteps : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private float footstepsCD = 0.5f;

    private float nextFootstepTime;

    // Update is called once per frame
    void Update()
    {
        // nextFootstepTime is the earliest time of the next step.
        if (PlayerController.instance.moving && Time.time > nextFootstepTime)
        {
            AudioClip[] clips = null;
            // Other ground types leave clips null, so nothing plays.
            switch (WorldGrid.GetTileMaterial(PlayerController.instance.gameObject.transform.position))
            {
                case GroundType.Dirt:
                    clips = Sound.instance.stepsDirt;
                    break;
                case GroundType.Grass:
                    clips = Sound.instance.stepsGrass;
                    break;
                case GroundType.Wood:
                    clips = Sound.instance.stepsWood;
                    break;
            }
            if(clips != null)
            {
                Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(clips), false, audioSource);
                // Only a step that plays restarts the cooldown: a step at 2.0 s with the default
                // 0.5 s cooldown allows the next one after 2.5 s, while unmatched ground is
                // checked again every frame.
                nextFootstepTime = Time.time + footstepsCD;
            }
        }
    }


}
