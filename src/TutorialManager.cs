/*
 * Shows tutorial pop-ups one at a time: a pop-up first appears enlarged over a dimmed, paused
 * game, then the continue input shrinks it into a side panel. Other code adds pop-ups to
 * popUpQueue, and Update shows one whenever none is enlarged. ShowPopUp and MinimisePopUp are
 * called as a pair and undo each other's effects: time scale, keyboard input, sorting order, muted
 * loops and the continue-input handler. Pop-ups already shown are kept in sidePopUps, which the
 * arrows scroll through and which ClosePopUp shrinks.
 */
using UnityEngine.InputSystem;
using UnityEngine;
using System;
using UnityEngine.Rendering;
using System.Collections.Generic;
using TMPro;
using System.Linq;

public class TutorialManager : MonoBehaviour
{
    // Singleton setup
    private static TutorialManager _instance;
    public static TutorialManager instance
    {
        get {
            // Looks the instance up lazily, so callers can reach it before Awake has run.
            if (_instance == null)
                _instance = FindObjectOfType<TutorialManager>();
            return _instance;
        }
    }

    // BOXES AND POP UPS
    [SerializeField] private SpriteRenderer tutorialBoxBackground;
    [SerializeField] private TextMeshPro tutorialBoxText;
    [SerializeField] private GameObject tutorialBoxParent;

    [SerializeField] private GameObject closeButtonRoot;
    [SerializeField] private GameObject closeButton;

    [SerializeField] private GameObject dimBackground;

    // POP UP TOGGLE
    public Action<bool> OnTutorialEnabledChanged = delegate { };
    public bool TutorialEnabled {
        get{return tutorialEnabled;}
        set{
            // Once the tutorial is off, no setter call can turn it back on.
            if(!tutorialEnabled)
                return;

            // Turning off only opens a confirmation dialogue; the flag changes in the Yes handler,
            // which reports false, so the event below still reports true at this point.
            if(!value){
                SpriteUI.instance.yesNoDialogue.Open = true;
                SpriteUI.instance.yesNoDialogue.boxText.text = LocalisationSystem.instance.GetString("disableTutorial");
                // These handlers are added on each request to turn it off, and they run from the
                // dialogue's buttons.
                SpriteUI.instance.yesNoDialogue.yesButton.OnInteractAction += () => {
                    Destroy(toggleParent);
                    tutorialEnabled = false;
                    tutorialBoxParent.SetActive(false);
                    OnTutorialEnabledChanged(false);
                };
                SpriteUI.instance.yesNoDialogue.noButton.OnInteractAction += () => {
                    // Choosing No puts the toggle's visual back to on, because the player's click
                    // had already shown it off.
                    toggle.UpdateToggleVisual(true);
                };
            }else
                tutorialEnabled = value;

            OnTutorialEnabledChanged(tutorialEnabled);
        }
    }
    [SerializeField] private GameObject toggleParent;
    [SerializeField] private GameObject leftArrow;
    [SerializeField] private GameObject rightArrow;
    [SerializeField] private GameObject minimisedObjects;

    [SerializeField] private TextMeshPro closePopUpText;
    [SerializeField] private InputActionReference closePopUpAction;
    [SerializeField] private ToggleButton toggle;

    private TutorialPopUp currentPopUp;
    private TutorialPopUp lastNonSidePopUp;
    /// <summary>
    /// Objects returned by a pop-up's DisplayCallback; MinimisePopUp destroys those still present.
    /// </summary>
    private List<GameObject> spawnedGos;
    // -------

    // SCENARIO POP UPS
    public Action OnPopUp = delegate { };
    public Action OnMinimise = delegate { };

    public Queue<TutorialPopUp> popUpQueue = new Queue<TutorialPopUp>();
    /// <summary>
    /// Shown pop-ups in the order first shown; the arrows step through this list by index.
    /// </summary>
    private List<TutorialPopUp> sidePopUps = new List<TutorialPopUp>();
    /// <summary>
    /// True while the side panel has been hidden by an enlarged pop-up or the close button, so
    /// closing the pause menu leaves it hidden.
    /// </summary>
    private bool minimisePopUpsClosed;
    private bool tutorialEnabled = true;

    public bool maximised { get; private set; }
    /// <summary>
    /// Whether the side panel was active before the latest ShowPopUp; MinimisePopUp restores it
    /// only after a pop-up shown with addToSide false whose ID is -1.
    /// </summary>
    private bool lastOpen;

    void Awake()
    {
        // Stops here, before any setup or subscription, when CheckSingleton returns false.
        if(Utils.CheckSingleton(_instance, this))
            _instance = this;
        else
            return;

        maximised = false;
        tutorialBoxParent.SetActive(false);

        // Removes the continue-input handlers before a scene reload, so none are left on the input
        // action.
        PauseMenuUI.instance.OnBeforeSceneReload += ClearActionDelegates;
    }

    public void DisableTutorial()
    {
        tutorialEnabled = false;
        Destroy(toggleParent);
        tutorialBoxParent.SetActive(false);
        OnTutorialEnabledChanged(false);
    }

    void Start()
    {
        SaveUI.instance.OnLoadFadeOutStart += TutorialPopUps.SetUpPopUps;

        // The pause menu shows the side panel whenever there are side pop-ups; closing it shows
        // the panel again only if the player had not closed it.
        PauseMenuUI.instance.OnUIOpen += () => { tutorialBoxParent.SetActive(sidePopUps.Any()); };
        PauseMenuUI.instance.OnUIClose += () => { tutorialBoxParent.SetActive(!minimisePopUpsClosed && sidePopUps.Any()); };
    }

    void Update()
    {
        // Only one pop-up is taken per frame, and only while none is enlarged, so queued pop-ups
        // wait for the previous one to be minimised.
        if(TutorialEnabled && !maximised && popUpQueue.Any()){
            TutorialPopUp popUp = popUpQueue.Dequeue();
            ShowPopUp(popUp);
        }
    }

    public void ShowPopUp(TutorialPopUp popUp, bool addToSide = true)
    {
        // Taken before the panel is forced on below.
        lastOpen = tutorialBoxParent.activeSelf;

        PlayerInputs.instance.DisableKeyboardInputs(this);
        maximised = true;
        GetComponent<SortingGroup>().sortingOrder = 150;

        dimBackground.SetActive(true);
        minimisedObjects.SetActive(false);
        minimisePopUpsClosed = true;

        closePopUpText.gameObject.SetActive(true);
        closePopUpText.text = string.Format(LocalisationSystem.instance.GetString("Press {0} to continue"), closePopUpAction.GetDisplayString(true));
        closePopUpText.ForceMeshUpdate();

        tutorialBoxParent.SetActive(true);

        closeButton.gameObject.SetActive(false);

        tutorialBoxText.text = popUp.GenMessage();
        tutorialBoxText.ForceMeshUpdate();

        // Fits the box to the text. Both widths get 0.35 padding and the height gets 0.7. The
        // half-difference from the old size moves each corner element. With an old size of 4x2 and
        // a new size of 3x1.5, change is (0.5, 0.25): the continue text and the toggle move by
        // (-0.5, 0.25), and the arrows move by (0.5, 0.25).
        Vector2 newSize = tutorialBoxText.bounds.size;
        newSize.x = Mathf.Max(newSize.x, closePopUpText.bounds.size.x) + 0.35f;
        newSize.y += 0.7f;

        Vector3 change = tutorialBoxBackground.size - newSize;
        change /= 2;

        closePopUpText.transform.position += new Vector3(-change.x, change.y, 0);
        if(toggleParent != null)
            toggleParent.transform.position += new Vector3(-change.x, change.y, 0);

        leftArrow.transform.position += new Vector3(change.x, change.y, 0);
        rightArrow.transform.position += new Vector3(change.x, change.y, 0);

        // The y sign flips for the close button and the parent, whose position is then reset to
        // zero.
        change.y = -change.y;
        closeButton.transform.position += new Vector3(-change.x, change.y, 0);
        
        tutorialBoxParent.transform.position -= change;

        tutorialBoxBackground.size = newSize;

        tutorialBoxParent.transform.localPosition = Vector3.zero;

        PlayerController.instance.input = Vector3.zero;
        // Pauses the game until MinimisePopUp sets the time scale back to 1.
        Time.timeScale = 0;
        Sound.instance.MuteLoops();

        rightArrow.SetActive(false);
        if(sidePopUps.Count > 0)
            leftArrow.SetActive(true);
        else
            leftArrow.SetActive(false);

        if(popUp.DisplayCallback != null)
            spawnedGos = popUp.DisplayCallback();

        OnPopUp();

        // A side pop-up is minimised into the panel. A one-off pop-up is removed by RemovePopUp.
        if(addToSide){
            currentPopUp = popUp;

            if(!sidePopUps.Contains(popUp))
                sidePopUps.Add(popUp);

            closePopUpAction.action.performed += MinimisePopUp;
        }else{
            closePopUpAction.action.performed += RemovePopUp;
        }

        if(!addToSide)
            lastNonSidePopUp = popUp;
    }

    private void MinimisePopUp(InputAction.CallbackContext context)
    {
        MinimisePopUp();
    }
    private void MinimisePopUp()
    {
        GetComponent<SortingGroup>().sortingOrder = 0;
        Sound.instance.UnmuteLoops();
        PlayerInputs.instance.EnableKeyboardInputs(this);

        closeButton.gameObject.SetActive(true);
        closePopUpText.gameObject.SetActive(false);
        minimisedObjects.SetActive(true);
        minimisePopUpsClosed = false;

        // After a one-off pop-up with ID -1, the panel goes back to its earlier visibility.
        // Otherwise it is shown.
        if(lastNonSidePopUp != null && lastNonSidePopUp.ID == -1)
            tutorialBoxParent.SetActive(lastOpen);
        else
            tutorialBoxParent.SetActive(true);

        // Moves the whole box by the offset between the close button and its anchor, so the button
        // lands on the anchor.
        Vector3 change = closeButtonRoot.transform.position - closeButton.transform.position;
        tutorialBoxParent.transform.position += change;

        dimBackground.SetActive(false);

        maximised = false;

        closePopUpAction.action.performed -= MinimisePopUp;

        Time.timeScale = 1;
        
        if(spawnedGos != null && spawnedGos.Any()){
            foreach(GameObject go in spawnedGos)
            {
                if(go != null)
                    Destroy(go);
            }
        }

        OnMinimise();
    }
    
    private void RemovePopUp(InputAction.CallbackContext context)
    {
        // Unsubscribes first, so the handler runs once for each one-off pop-up.
        closePopUpAction.action.performed -= RemovePopUp;
        MinimisePopUp();

        // Shows the current side pop-up again and minimises it at once, which puts its text back
        // in the panel. lastOpen is kept because ShowPopUp records the panel state again.
        if(currentPopUp != null){
            ShowPopUp(currentPopUp);
            MinimisePopUp();
        }
        // The one-off hint is done; later side hints show the panel again when minimised.
        lastNonSidePopUp = null;
    }

    private void ClearActionDelegates()
    {
        closePopUpAction.action.performed -= MinimisePopUp;
        closePopUpAction.action.performed -= RemovePopUp;
    }

    public void ClosePopUp()
    {
        if(PauseMenuUI.instance.Open){
            tutorialBoxParent.SetActive(false);

            // Removes the shown pop-up and shows a neighbour in its place. With [A,B,C] and B
            // shown, the result is [A,C] with A shown. With A shown, the result is [B,C] with B
            // shown.
            int index = sidePopUps.IndexOf(currentPopUp);

            sidePopUps.Remove(currentPopUp);

            if(sidePopUps.Any()){
                bool popUpsClosedBefore = minimisePopUpsClosed;

                ShowPopUp(index == 0 ? sidePopUps[0] : sidePopUps[index - 1]);
                MinimisePopUp();

                // Restored because MinimisePopUp clears it, and the panel stays hidden while the
                // pause menu is open.
                minimisePopUpsClosed = popUpsClosedBefore;
            }
        }else{
            tutorialBoxParent.SetActive(false);
            minimisePopUpsClosed = true;
        }
    }

    public void ScrollLeft()
    {
        int index = sidePopUps.IndexOf(currentPopUp);

        // Show-then-minimise swaps the panel text without leaving the game paused. At index 2,
        // index 1 is shown, and the left arrow stays on because 1 is not 0.
        if(index != 0){
            ShowPopUp(sidePopUps[index-1]);
            MinimisePopUp();

            rightArrow.SetActive(true);

            if(index - 1 == 0)
                leftArrow.SetActive(false);
            else
                leftArrow.SetActive(true);
        }
    }
    public void ScrollRight()
    {
        int index = sidePopUps.IndexOf(currentPopUp);

        if(index != sidePopUps.Count - 1){
            ShowPopUp(sidePopUps[index+1]);
            MinimisePopUp();

            leftArrow.SetActive(true);

            // With 3 pop-ups and index 0, index 1 is shown. 0+2 is not 3, so the right arrow stays
            // on.
            if(index + 2 == sidePopUps.Count)
                rightArrow.SetActive(false);
            else
                rightArrow.SetActive(true);
        }
    }

    void OnDisable()
    {
        // Only the side handler is removed here. RemovePopUp is also cleared by
        // ClearActionDelegates on scene reload.
        closePopUpAction.action.performed -= MinimisePopUp;
    }
}
