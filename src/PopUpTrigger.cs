/*
 * Shows a tutorial pop-up when the player enters this object's 2D trigger, or when another
 * component calls ShowPopUp, reading its text from the serialized message field.
 */
using UnityEngine;

public class PopUpTrigger : MonoBehaviour
{
    public bool selfTrigger = true;
    public string message;
    TutorialPopUp popUp;

    private void Start()
    {
        // GetMessage is passed instead of the string, so the pop-up reads the message field
        // whenever it calls that delegate.
        popUp = new TutorialPopUp(-1, GetMessage, null, null);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged "Player" count, and only while selfTrigger is set.
        if (selfTrigger && other.gameObject.tag == "Player")
            ShowPopUp();
    }

    public void ShowPopUp()
    {
        TutorialManager.instance.ShowPopUp(popUp, false);
    }

    string GetMessage()
    {
        return message;
    }
}
