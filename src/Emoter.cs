using UnityEngine;

/// <summary>
/// Shows an emote icon over a character for a short time.
/// </summary>
public class Emoter : MonoBehaviour
{
    [SerializeField] SpriteRenderer emoteRenderer;
    /// <summary>
    /// One sprite per Emote value, in enum order.
    /// </summary>
    [SerializeField] Sprite[] emoteSprites;
    [SerializeField] float emoteTime = 2f;

    float hideTime;

    public void StartEmote(Emote emote)
    {
        emoteRenderer.sprite = emoteSprites[(int)emote];
        emoteRenderer.gameObject.SetActive(true);
        hideTime = Time.time + emoteTime;
    }

    void Update()
    {
        if (emoteRenderer.gameObject.activeSelf && Time.time > hideTime)
            emoteRenderer.gameObject.SetActive(false);
    }
}
