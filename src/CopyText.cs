using UnityEngine;
using TMPro;

public class CopyText : MonoBehaviour {
    public TextMeshPro sourceText;
    private TextMeshPro destinationText;

    // Start is called before the first frame update
    private void Start() {
        destinationText = GetComponent<TextMeshPro>();
    }

    // Update is called once per frame
    private void Update() {
        // Copied every frame; sourceText must be assigned or this throws each frame.
        destinationText.text = sourceText.text;
    }
}
