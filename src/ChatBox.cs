using TMPro;
using UnityEngine;

/// <summary>
/// Speech bubble over an NPC: shows a line of text for a few seconds.
/// </summary>
public class ChatBox : MonoBehaviour
{
    [SerializeField] TextMeshPro chatText;
    [SerializeField] GameObject bubble;
    [SerializeField] float showTime = 5f;

    float hideTime;

    public void SetChatText(string text)
    {
        bubble.SetActive(true);
        chatText.text = text;
        hideTime = Time.time + showTime;
    }

    void Update()
    {
        if (bubble.activeSelf && Time.time > hideTime)
            bubble.SetActive(false);
    }
}
