/*
 * Checks the look a spawned customer is given, the player's walk animation and facing, and how
 * music and crowd sounds follow the customers and the player's location. The walk test counts
 * frames through Host.Program.Frames, while the sound test lets long stretches of game time pass.
 * Both require StandIn.Errors to stay empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// Character looks and animation, music and ambience (issue 22).
public class CharacterTests
{
    [Fact]
    public void ASpawnedCustomerGetsALookAndThePlayerFacesAndWalks()
    {
        Play.Start(tutorials: false);
        ReskinAnimation[] parts = Object.FindObjectOfType<Customer>().GetComponentsInChildren<ReskinAnimation>();
        CharacterAnimator customer = parts[0].GetComponentInParent<CharacterAnimator>();
        // Fourteen reskinned parts, each checked against the same customer's body index.
        Assert.Equal(14, parts.Length);
        foreach (ReskinAnimation part in parts)
        {
            Assert.Matches($"^Characters/{part.name}/[AB]$", part.spriteSheetName);
            // A sprite name joins the part name, the sheet's last letter and the body index: a
            // part named Hair on sheet Characters/Hair/B at index 3 shows HairB3.
            Assert.Equal(part.name + part.spriteSheetName[^1] + customer.fullBodyIndex, part.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Contains(part.GetComponent<SpriteRenderer>().color, new[] { Color.white, new Color(0.8f, 0.6f, 0.4f, 1), new Color(0.4f, 0.3f, 0.2f, 1) });
        }

        CharacterAnimation player = Host.Scene.PlayerController.characterAnimation;
        Animator animator = player.sprites.GetComponent<Animator>();
        CharacterAnimator body = player.characterAnimator;
        InputStandIn.PressKey("a");
        Host.Program.Frames(5);
        int step = body.fullBodyIndex, customerStep = customer.fullBodyIndex;
        Host.Program.Frames(5);   // a walk frame lasts 0.25 s
        // After five frames of walking the player's index is 1, and after five more it is 2; the
        // customer's index must change over the same frames.
        Assert.Equal((1, 2, true), (step, body.fullBodyIndex, customerStep != customer.fullBodyIndex));
        // Every reskin of both characters shows the sprite for its own character's current index.
        Assert.All(body.reskins.Concat(customer.reskins), r => Assert.EndsWith("" + r.GetComponentInParent<CharacterAnimator>().fullBodyIndex, r.GetComponent<SpriteRenderer>().sprite.name));
        // Walking left mirrors the sprites, so localScale.x is -1.
        Assert.Equal((Direction.Left, -1f), (player.Direction, player.sprites.transform.localScale.x));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
        InputStandIn.ReleaseKey("a");
        TutorialTests.Hold("w", 3);
        // Walking up faces Up and undoes the mirroring.
        Assert.Equal((Direction.Up, 1f), (player.Direction, player.sprites.transform.localScale.x));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void MusicAlternatesAndCrowdSoundsFollowTheCustomersAndAreMutedOutside()
    {
        Play.Start(tutorials: false);
        Play.Input("key o");
        var ambience = Object.FindObjectOfType<TavernAmbienceController>();
        // The crowd source is read from the controller's field named crowdedSource.
        AudioSource small = ambience.GetComponent<AudioSource>(), crowded = StandIn.Get<AudioSource>(ambience, "crowdedSource");
        AudioSource music = Object.FindObjectOfType<MusicController>().GetComponent<AudioSource>();
        for (int i = 0; i < 30; i++)
            TavernManager.instance.CustomerEnterTavern(Object.Instantiate(CommonReferences.instance.nPCPrefab).GetComponent<Customer>());
        Play.Wait(5.1f);
        Assert.True(small.isPlaying && crowded.isPlaying && music.isPlaying && music.loop);
        Assert.Contains(music.clip, Sound.instance.musicLoop);
        // With thirty customers in, the small source plays at 0.8 and the crowd source at 0.6 or
        // more.
        Assert.Equal((0.8f, true), (small.volume, crowded.volume >= 0.6f));
        Assert.False(small.mute || crowded.mute);

        TutorialTests.Hold("a", 12);   // to the door, then out
        TutorialTests.Hold("s", 40);
        Assert.Equal(Locations.Outside, PlayerController.instance.Location);
        // Outside, both ambience sources are muted.
        Assert.True(small.mute && crowded.mute);
        Play.Wait(195);   // the loop fades out, a one-shot fades in
        Assert.False(music.loop);
        Assert.Contains(music.clip, Sound.instance.musicOneShot);
        Assert.Empty(StandIn.Errors);
    }
}
