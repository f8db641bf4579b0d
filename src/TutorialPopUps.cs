/*
 * Defines each tutorial pop-up as a static TutorialPopUp built from an ID, a text generator, a
 * SetUp method and an optional callback that returns spawned pointer arrows. SetUpPopUps calls
 * SetUp on every unseen entry in autoSetUp, and each SetUp subscribes a handler to a game event
 * held by one of the game's singletons. When that event fires and the handler's own conditions
 * pass, the handler unsubscribes itself and passes its pop-up to AddToPopUpQueue. AddToPopUpQueue
 * checks that the tutorial is enabled and that the ID is not in CommonReferences.seenPopUps, then
 * enqueues the pop-up on TutorialManager and records the ID as seen. Some handlers also arm
 * follow-up pop-ups by calling their SetUp and adding their IDs to popUpsToReload, and
 * AddToPopUpQueue removes each such ID once that pop-up is queued. Every SetUp and handler reaches
 * the singletons through their instance fields, so those objects must exist whenever these methods
 * run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public static class TutorialPopUps
{
    /// <summary>
    /// Each entry follows one pattern: an integer ID that keys seenPopUps and popUpsToReload, a gen
    /// function for the text, a SetUp that subscribes the trigger, and a last argument that returns
    /// spawned arrows (null here, so none). Static fields initialise in textual order, so every
    /// pop-up field is set before autoSetUp near the end of the class reads it.
    /// </summary>
    public static TutorialPopUp welcomePopUp = new TutorialPopUp(1,welcomePopUpGenString,welcomeSetUp,null);
    static string welcomePopUpGenString(){
        // The text is looked up when the gen function is called, not when the field is built, so
        // it uses whatever language the localisation system holds at that moment.
        return LocalisationSystem.instance.GetString("tutorialPopUp0");
    }
    static void welcomeSetUp(){
        // Runs only when SetUpPopUps arms this pop-up; nothing is queued until the next
        // OnWorldLoaded raise.
        GameManager.instance.OnWorldLoaded += welcomeShowPopUp;
    }
    static void welcomeShowPopUp(){
        // With the tutorial off the handler returns but stays subscribed, so a later raise with
        // the tutorial on can still queue the pop-up. The handlers below follow the same rule.
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Removing the handler before queuing makes the trigger fire once; even if it were left
        // on, the seen check in AddToPopUpQueue would block a second queue of the same ID.
        GameManager.instance.OnWorldLoaded -= welcomeShowPopUp;
        AddToPopUpQueue(welcomePopUp);
    }

    public static TutorialPopUp basicControlsPopup = new TutorialPopUp(2,basicControlsPopupGenString,basicControlsSetUp,basicControlsCallback);
    static string basicControlsPopupGenString(){
        // Fills the two placeholders of the localised format string with the display strings of
        // the move action and the build-mode action, in that order, as they stand when the text is
        // generated.
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp2"),Utils.GetDisplayString(PlayerController.instance.moveAction,true),Utils.GetDisplayString(BuildMode.instance.buildModeAction,true));
    }
    static void basicControlsSetUp(){
        // OnPlayerMoving can be raised repeatedly; the handler drops itself on its first run with
        // the tutorial enabled.
        PlayerController.instance.OnPlayerMoving += basicControlsShowPopUp;
    }
    static void basicControlsShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        PlayerController.instance.OnPlayerMoving -= basicControlsShowPopUp;
        AddToPopUpQueue(basicControlsPopup);
    }
    static List<GameObject> basicControlsCallback(){
        // A single arrow placed 0.17 world units to the right of the build-mode button.
        return new List<GameObject>{SpawnArrow(TavernUI.instance.buildModeButton.transform.position + new Vector3(0.17f,0,0))};
    }

    public static TutorialPopUp placeablePopUp = new TutorialPopUp(3,placeablePopUpGenString,placeableSetUp,placeableCallback);
    static string placeablePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp3");
    }
    static void placeableSetUp(){
        // Entering build mode is the trigger; the callback then marks the tables already in the
        // scene.
        BuildMode.instance.OnBuildModeEnter += placeableShowPopUp;
    }
    static void placeableShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        BuildMode.instance.OnBuildModeEnter -= placeableShowPopUp;
        AddToPopUpQueue(placeablePopUp);
    }
    static List<GameObject> placeableCallback(){
        // Collects the Table components present in the scene at the moment the callback runs.
        Table[] tables = GameObject.FindObjectsOfType<Table>();
        if(tables!=null){
            if(tables.Length > 0){
                List<GameObject> arrows = new List<GameObject>();
                // One arrow per table, 1 unit above it; for example three tables give a list of
                // three arrows.
                for(int i=0;i< tables.Length;i++){
                    arrows.Add(SpawnArrow(tables[i].gameObject.transform.position + new Vector3(0,1f,0)));
                }
                return arrows;
            }
        }
        // No tables in the scene gives null rather than an empty list.
        return null;
    }

    public static TutorialPopUp placeableSelectedPopUp = new TutorialPopUp(4,placeableSelectedPopUpGenString,placeableSelectedSetUp,null);
    static string placeableSelectedPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp4");
    }
    static void placeableSelectedSetUp(){
        // Raised when a placeable is selected; rotatePlaceablePopUp later listens to the same
        // event once placeBenches arms it.
        CommonReferences.instance.OnPlaceableSelected += placeableSelectedShowPopUp;
    }
    static void placeableSelectedShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnPlaceableSelected -= placeableSelectedShowPopUp;
        AddToPopUpQueue(placeableSelectedPopUp);
    }

    public static TutorialPopUp craftingFuelPopUp = new TutorialPopUp(6,craftingFuelPopUpGenString,craftingFuelSetUp,craftingFuelCallback);
    static string craftingFuelPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp6");
    }
    static void craftingFuelSetUp(){
        // Raised when crafting is attempted without fuel; the callback then points at the log fuel
        // slot.
        CommonReferences.instance.OnTryCraftNoFuel += craftingFuelShowPopUp;
    }
    static void craftingFuelShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnTryCraftNoFuel -= craftingFuelShowPopUp;
        AddToPopUpQueue(craftingFuelPopUp);
    }
    static List<GameObject> craftingFuelCallback(){
        // The zero offset leaves the arrow exactly on the log fuel slot's position.
        return new List<GameObject>{SpawnArrow(CraftingUI.instance.fuelUI.GetLogFuelSlot().transform.position + new Vector3(0,0,0))};
    }

    public static TutorialPopUp craftingStartedPopUp = new TutorialPopUp(8,craftingStartedPopUpGenString,craftingStartedSetUp,null);
    static string craftingStartedPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp8");
    }
    static void craftingStartedSetUp(){
        CommonReferences.instance.OnCraftingStarted += craftingStartedShowPopUp;
    }
    /// <summary>
    /// The recipe argument is not read, so any crafting start queues this pop-up; maltingStarted
    /// and waitForPorridge listen to the same event but filter by recipe id.
    /// </summary>
    static void craftingStartedShowPopUp(Recipe recipe){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnCraftingStarted -= craftingStartedShowPopUp;
        AddToPopUpQueue(craftingStartedPopUp);
    }

    public static TutorialPopUp crafterOpenedPopUp = new TutorialPopUp(9,crafterOpenedPopUpGenString,crafterOpenedSetUp,null);
    static string crafterOpenedPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp9");
    }
    static void crafterOpenedSetUp(){
        // Opening the crafting UI is the trigger.
        CraftingUI.instance.OnUIOpen += crafterOpenedShowPopUp;
    }
    static void crafterOpenedShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CraftingUI.instance.OnUIOpen -= crafterOpenedShowPopUp;
        AddToPopUpQueue(crafterOpenedPopUp);
    }

    public static TutorialPopUp modifiersPopUp = new TutorialPopUp(10,modifiersPopUpGenString,modifiersSetUp,modifiersCallback);
    static string modifiersPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp10");
    }
    static void modifiersSetUp(){
        ModifierUI.instance.OnOpenUI += modifiersShowPopUp;
    }
    /// <summary>
    /// Neither the crafter nor the recipe is read, so any opening of the modifier UI qualifies;
    /// makePorridgeShowPopUp uses the same event with a recipe filter.
    /// </summary>
    static void modifiersShowPopUp(Crafter crafter, Recipe recipe){
        if(!TutorialManager.instance.TutorialEnabled) return;
        ModifierUI.instance.OnOpenUI -= modifiersShowPopUp;
        AddToPopUpQueue(modifiersPopUp);
    }
    static List<GameObject> modifiersCallback(){
        // The arrow sits 0.192 right and 0.466 above the modifier UI's requirements display.
        return new List<GameObject>{SpawnArrow(ModifierUI.instance.displayRequirements.transform.position + new Vector3(0.192f,0.466f,0))};
    }

    public static TutorialPopUp heatLevelPopUp = new TutorialPopUp(11,heatLevelPopUpGenString,heatLevelSetUp,null);
    static string heatLevelPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp11");
    }
    static void heatLevelSetUp(){
        // Two triggers share one pop-up: a heat-level change while the tavern is open, or the
        // tavern opening while the heat is not Perfect. Whichever passes first removes both
        // handlers.
        TavernManager.instance.OnHeatLevelChange += heatLevelShowPopUp;
        TavernManager.instance.OnTavernOpen += heatLevelShowPopUp2;
    }
    static void heatLevelShowPopUp2(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // OnTavernOpen carries no argument, so the current level is read; opening at Perfect
        // leaves both handlers subscribed.
        if(TavernManager.instance.CurrentHeatLevel == HeatLevel.Perfect) return;
        TavernManager.instance.OnHeatLevelChange -= heatLevelShowPopUp;
        TavernManager.instance.OnTavernOpen -= heatLevelShowPopUp2;
        AddToPopUpQueue(heatLevelPopUp);
    }
    static void heatLevelShowPopUp(HeatLevel heatLevel){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // A heat change while the tavern is closed is ignored and the handler stays subscribed.
        if(!TavernManager.instance.Open) return;
        // A change into Perfect is not a reason to warn, so it waits for a later non-Perfect
        // change.
        if(heatLevel == HeatLevel.Perfect) return;
        TavernManager.instance.OnHeatLevelChange -= heatLevelShowPopUp;
        TavernManager.instance.OnTavernOpen -= heatLevelShowPopUp2;
        AddToPopUpQueue(heatLevelPopUp);
    }

    public static TutorialPopUp farmEnterPopUp = new TutorialPopUp(13,farmEnterPopUpGenString,farmEnterSetUp,null);
    static string farmEnterPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp13");
    }
    static void farmEnterSetUp(){
        PlayerController.instance.OnLocationChanged += farmEnterShowPopUp;
    }
    static void farmEnterShowPopUp(Locations location){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only arrival at the farm queues the pop-up; moves to any other location keep the handler
        // subscribed.
        if(location == Locations.Farm){
            PlayerController.instance.OnLocationChanged -= farmEnterShowPopUp;
            AddToPopUpQueue(farmEnterPopUp);
        }
    }

    public static TutorialPopUp seedPlantedPopUp = new TutorialPopUp(14,seedPlantedPopUpGenString,seedPlantedSetUp,null);
    static string seedPlantedPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp14");
    }
    static void seedPlantedSetUp(){
        CommonReferences.instance.OnSeedPlanted += seedPlantedShowPopUp;
    }
    static void seedPlantedShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnSeedPlanted -= seedPlantedShowPopUp;
        AddToPopUpQueue(seedPlantedPopUp);
    }

    public static TutorialPopUp ordersPopUp = new TutorialPopUp(15,ordersPopUpGenString,ordersSetUp,null);
    static string ordersPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp15");
    }
    static void ordersSetUp(){
        OrderQuestUI.instance.OnUIOpen += ordersShowPopUp;
    }
    static void ordersShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Gated by reputation: while Milestone is below the random-orders unlock's repNumber the
        // handler returns and stays subscribed, so the next opening of the UI is checked again.
        // For example Milestone 1 against repNumber 2 waits, and Milestone 2 queues.
        if(TavernReputation.instance.Milestone < RepUnlocksManager.instance.repUnlockRandomOrders.repNumber) return;
        OrderQuestUI.instance.OnUIOpen -= ordersShowPopUp;
        AddToPopUpQueue(ordersPopUp);
    }

    public static TutorialPopUp completeRandomOrderPopUp = new TutorialPopUp(16,completeRandomOrderPopUpGenString,completeRandomOrderSetUp,null);
    static string completeRandomOrderPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp16");
    }
    static void completeRandomOrderSetUp(){
        // Opening the complete-order UI queues the pop-up with no further checks.
        CompleteOrderQuestUI.instance.OnUIOpen += completeRandomOrderShowPopUp;
    }
    static void completeRandomOrderShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CompleteOrderQuestUI.instance.OnUIOpen -= completeRandomOrderShowPopUp;
        AddToPopUpQueue(completeRandomOrderPopUp);
    }

    public static TutorialPopUp serveCustomerNormalPopUp = new TutorialPopUp(17,serveCustomerNormalPopUpGenString,serveCustomerSetUp,null);
    static string serveCustomerNormalPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp17");
    }
    static void serveCustomerSetUp(){
        // serveCustomerNormal and serveCustomerBeer both listen to OnAnyCustomerRequestItem and
        // split on whether the requested item is a Beer, so any single request can satisfy at most
        // one of them.
        CommonReferences.instance.OnAnyCustomerRequestItem += serveCustomerShowPopUp;
    }
    static void serveCustomerShowPopUp(ItemInstance itemInstance){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // A pattern test with is not also succeeds when GetItem returns null, so a null item takes
        // this branch.
        if(itemInstance.GetItem() is not Beer){
            CommonReferences.instance.OnAnyCustomerRequestItem -= serveCustomerShowPopUp;
            AddToPopUpQueue(serveCustomerNormalPopUp);
        }
    }

    public static TutorialPopUp serveCustomerBeerPopUp = new TutorialPopUp(18,serveCustomerBeerPopUpGenString,serveCustomerBeerSetUp,null);
    static string serveCustomerBeerPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp18");
    }
    static void serveCustomerBeerSetUp(){
        CommonReferences.instance.OnAnyCustomerRequestItem += serveCustomerBeerShowPopUp;
    }
    static void serveCustomerBeerShowPopUp(ItemInstance itemInstance){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // A Beer request queues this pop-up; other requests leave it subscribed for a later beer
        // request.
        if(itemInstance.GetItem() is Beer){
            CommonReferences.instance.OnAnyCustomerRequestItem -= serveCustomerBeerShowPopUp;
            AddToPopUpQueue(serveCustomerBeerPopUp);
        }
    }

    public static TutorialPopUp customerEnterTavernPopUp = new TutorialPopUp(19,customerEnterTavernPopUpGenString,customerEnterTavernSetUp,null);
    static string customerEnterTavernPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp19");
    }
    static void customerEnterTavernSetUp(){
        // Any customer entering the tavern triggers it.
        CommonReferences.instance.OnAnyCustomerTavernEntered += customerEnterTavernShowPopUp;
    }
    static void customerEnterTavernShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnAnyCustomerTavernEntered -= customerEnterTavernShowPopUp;
        AddToPopUpQueue(customerEnterTavernPopUp);
    }

    public static TutorialPopUp openTechTreePopUp = new TutorialPopUp(20,openTechTreePopUpGenString,openTechTreeSetUp,null);
    static string openTechTreePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp20");
    }
    static void openTechTreeSetUp(){
        // Opening the talent UI is the trigger, gated below by reputation.
        TalentUI.instance.OnUIOpen += openTechTreeShowPopUp;
    }
    static void openTechTreeShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Same reputation gate as the orders pop-up, compared against the brewing-and-cooking
        // unlock's repNumber; below it the handler stays subscribed.
        if(TavernReputation.instance.Milestone < RepUnlocksManager.instance.repUnlockBrewingCooking.repNumber) return;
        TalentUI.instance.OnUIOpen -= openTechTreeShowPopUp;
        AddToPopUpQueue(openTechTreePopUp);
    }

    public static TutorialPopUp orderingUIPopUp = new TutorialPopUp(21,orderingUIPopUpGenString,orderingUISetUp,null);
    static string orderingUIPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp21");
    }
    static void orderingUISetUp(){
        // Opening the ordering UI queues the pop-up with no further checks.
        OrderUI.instance.OnUIOpen += orderingUIShowPopUp;
    }
    static void orderingUIShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        OrderUI.instance.OnUIOpen -= orderingUIShowPopUp;
        AddToPopUpQueue(orderingUIPopUp);
    }

    public static TutorialPopUp expModPopUp = new TutorialPopUp(22,expModPopUpGenString,expModSetUp,null);
    static string expModPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp22");
    }
    static void expModSetUp(){
        // Opening the experience-modifier UI is the trigger.
        ExpModifierUI.instance.OnUIOpen += expModShowPopUp;
    }
    static void expModShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Gated against the XP-upgrades unlock's repNumber; below it the next opening is checked
        // again.
        if(TavernReputation.instance.Milestone < RepUnlocksManager.instance.repUnlockXPUpgrades.repNumber) return;
        ExpModifierUI.instance.OnUIOpen -= expModShowPopUp;
        AddToPopUpQueue(expModPopUp);
    }

    public static TutorialPopUp calendarPopUp = new TutorialPopUp(23,calendarPopUpGenString,calendarSetUp,null);
    static string calendarPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp23");
    }
    static void calendarSetUp(){
        // Opening the calendar UI queues the pop-up with no further checks.
        CalendarUI.instance.OnUIOpen += calendarShowPopUp;
    }
    static void calendarShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CalendarUI.instance.OnUIOpen -= calendarShowPopUp;
        AddToPopUpQueue(calendarPopUp);
    }

    public static TutorialPopUp staffMenuPopUp = new TutorialPopUp(24,staffMenuPopUpGenString,staffMenuSetUp,null);
    static string staffMenuPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp24");
    }
    static void staffMenuSetUp(){
        HireStaffUI.instance.OnUIOpen += staffMenuShowPopUp;
    }
    static void staffMenuShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Gated against the staff unlock's repNumber; below it the handler stays subscribed.
        if(TavernReputation.instance.Milestone < RepUnlocksManager.instance.repUnlockStaff.repNumber) return;
        HireStaffUI.instance.OnUIOpen -= staffMenuShowPopUp;
        AddToPopUpQueue(staffMenuPopUp);
    }

    public static TutorialPopUp bedroomPopUp = new TutorialPopUp(25,bedroomPopUpGenString,bedroomSetUp,null);
    static string bedroomPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp25");
    }
    static void bedroomSetUp(){
        // Two triggers share this pop-up: walking into the bedroom, or waking after passing out.
        // Whichever succeeds first removes both handlers.
        PlayerController.instance.OnLocationChanged += bedroomShowPopUp;
        Bed.instance.OnWakeFromPassout += bedroomShowPopUpPassout;
    }
    /// <summary>
    /// Waking from a pass-out queues the pop-up; passOutShowPopUp listens to the same event, so
    /// both can be queued on the same wake.
    /// </summary>
    static void bedroomShowPopUpPassout(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        PlayerController.instance.OnLocationChanged -= bedroomShowPopUp;
        Bed.instance.OnWakeFromPassout -= bedroomShowPopUpPassout;
        AddToPopUpQueue(bedroomPopUp);
    }
    static void bedroomShowPopUp(Locations location){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Arriving in the bedroom while Bed.passingOut is set does not count; that arrival is left
        // to the wake handler, which fires once the pass-out ends.
        if(location == Locations.Bedroom && !Bed.instance.passingOut){
            PlayerController.instance.OnLocationChanged -= bedroomShowPopUp;
            Bed.instance.OnWakeFromPassout -= bedroomShowPopUpPassout;
            AddToPopUpQueue(bedroomPopUp);
        }
    }

    public static TutorialPopUp floorDirtPopUp = new TutorialPopUp(26,floorDirtPopUpGenString,floorDirtSetUp,floorDirtCallback);
    static string floorDirtPopUpGenString(){
        // Fills the placeholder with the display string of the vision-activation action.
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp26"),Utils.GetDisplayString(TavernVisionManager.instance.activateVisionAction,true));
    }
    static void floorDirtSetUp(){
        // The first floor dirt is the trigger; this handler then arms the tavern vision pop-up.
        CommonReferences.instance.OnFloorDirtCreated += floorDirtShowPopUp;
    }
    static void floorDirtShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnFloorDirtCreated -= floorDirtShowPopUp;
        // floorDirt enters the queue before tavernVision, which tavernVisionSetUp may add right
        // after, followed by cleanFloorDirt.
        AddToPopUpQueue(floorDirtPopUp);
        // Recorded before SetUp, which queues the vision pop-up at once when vision is already on.
        CommonReferences.instance.popUpsToReload.Add(tavernVisionPopUp.ID);
        tavernVisionPopUp.SetUp();
    }
    static List<GameObject> floorDirtCallback(){
        // The arrow sits 0.17 to the right of the tavern vision button, the control the text
        // refers to.
        return new List<GameObject>{SpawnArrow(TavernUI.instance.tavernVisionButton.transform.position + new Vector3(0.17f,0,0))};
    }

    public static TutorialPopUp tableDirtyPopUp = new TutorialPopUp(27,tableDirtyPopUpGenString,tableDirtySetUp,null);
    static string tableDirtyPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp27");
    }
    static void tableDirtySetUp(){
        CommonReferences.instance.OnAnyTableDirtLevelChanged += tableDirtyShowPopUp;
    }
    static void tableDirtyShowPopUp(TableDirtLevel level){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only a change to exactly Messy qualifies; changes to any other dirt level keep the
        // handler subscribed.
        if(level == TableDirtLevel.Messy){
            CommonReferences.instance.OnAnyTableDirtLevelChanged -= tableDirtyShowPopUp;
            AddToPopUpQueue(tableDirtyPopUp);
        }
    }

    public static TutorialPopUp specialEventGuestAddedPopUp = new TutorialPopUp(28,specialEventGuestAddedPopUpGenString,specialEventGuestAddedSetUp,null);
    static string specialEventGuestAddedPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp28");
    }
    static void specialEventGuestAddedSetUp(){
        TavernEventManager.instance.OnEventAdded += specialEventGuestAddedShowPopUp;
    }
    static void specialEventGuestAddedShowPopUp(TavernEvent tavernEvent){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only events of type ImportantGuest qualify; other added events keep the handler waiting.
        if(tavernEvent.eventType == EventType.ImportantGuest){
            TavernEventManager.instance.OnEventAdded -= specialEventGuestAddedShowPopUp;
            AddToPopUpQueue(specialEventGuestAddedPopUp);
        }
    }

    public static TutorialPopUp importantGuestSpawnPopUp = new TutorialPopUp(29,importantGuestSpawnPopUpGenString,importantGuestSpawnSetUp,null);
    static string importantGuestSpawnPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp29");
    }
    static void importantGuestSpawnSetUp(){
        // Any guest spawn queues the pop-up; the event carries no argument to filter on.
        CommonReferences.instance.OnGuestSpawn += importantGuestSpawnShowPopUp;
    }
    static void importantGuestSpawnShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnGuestSpawn -= importantGuestSpawnShowPopUp;
        AddToPopUpQueue(importantGuestSpawnPopUp);
    }

    public static TutorialPopUp passOutPopUp = new TutorialPopUp(30,passOutPopUpGenString,passOutSetUp,null);
    static string passOutPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp30");
    }
    static void passOutSetUp(){
        // Shares OnWakeFromPassout with the bedroom pop-up, so one wake can queue both.
        Bed.instance.OnWakeFromPassout += passOutShowPopUp;
    }
    static void passOutShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        Bed.instance.OnWakeFromPassout -= passOutShowPopUp;
        AddToPopUpQueue(passOutPopUp);
    }

    public static TutorialPopUp saveLoadPopUp = new TutorialPopUp(31,saveLoadPopUpGenString,saveLoadSetUp,null);
    static string saveLoadPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp31");
    }
    static void saveLoadSetUp(){
        SaveUI.instance.OnUIOpen += saveLoadShowPopUp;
    }
    static void saveLoadShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Opening the save UI in loading mode is skipped and the handler stays subscribed for the
        // next opening.
        if(SaveUI.instance.loading) return;
        SaveUI.instance.OnUIOpen -= saveLoadShowPopUp;
        AddToPopUpQueue(saveLoadPopUp);
    }

    public static TutorialPopUp comfortPopUp = new TutorialPopUp(32,comfortPopUpGenString,comfortSetUp,null);
    static string comfortPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp32");
    }
    static void comfortSetUp(){
        TavernManager.instance.OnComfortChanged += comfortShowPopUp;
    }
    static void comfortShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Comfort below 50 returns and keeps the handler; for example 49 waits and 50 queues.
        if(TavernManager.instance.currentComfortLevel < 50) return;
        TavernManager.instance.OnComfortChanged -= comfortShowPopUp;
        AddToPopUpQueue(comfortPopUp);
    }

    public static TutorialPopUp customerRowdyPopUp = new TutorialPopUp(33,customerRowdyPopUpGenString,customerRowdySetUp,null);
    static string customerRowdyPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp33");
    }
    static void customerRowdySetUp(){
        // Raised when a customer becomes rowdy; queues the pop-up on the first such raise.
        CommonReferences.instance.OnCustomerBecomeRowdy += customerRowdyShowPopUp;
    }
    static void customerRowdyShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnCustomerBecomeRowdy -= customerRowdyShowPopUp;
        AddToPopUpQueue(customerRowdyPopUp);
    }

    public static TutorialPopUp customerNuisancePopUp = new TutorialPopUp(34,customerNuisancePopUpGenString,customerNuisanceSetUp,null);
    static string customerNuisancePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp34");
    }
    static void customerNuisanceSetUp(){
        // Raised when a customer becomes a nuisance; queues the pop-up on the first such raise.
        CommonReferences.instance.OnCustomerBecomeNuisance += customerNuisanceShowPopUp;
    }
    static void customerNuisanceShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnCustomerBecomeNuisance -= customerNuisanceShowPopUp;
        AddToPopUpQueue(customerNuisancePopUp);
    }

    public static TutorialPopUp placeBenchesPopUp = new TutorialPopUp(35,placeBenchesPopUpGenString,placeBenchesSetUp,benchesCallback);
    static string placeBenchesPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp35");
    }
    static void placeBenchesSetUp(){
        // Checked each time a placeable is deselected; it passes once any current placeable
        // carries a Table component.
        CommonReferences.instance.OnPlaceableDeselected += placeBenchesShowPopUp;
    }
    static void placeBenchesShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Scans currentPlaceables for any entry with a Table component, skipping null entries and
        // stopping at the first match.
        bool tableFound = false;
        foreach(Placeable placeable in CommonReferences.instance.currentPlaceables){
            if(placeable != null){
                if(placeable.GetComponent<Table>() != null){
                    tableFound = true;
                    break;
                }
            }
        }
        // With no table placed, the handler stays subscribed for the next deselection.
        if(!tableFound) return;

        // Arms the candle and rotate pop-ups. placeCandle subscribes to the same
        // OnPlaceableDeselected event this handler is running under; a handler added to a C#
        // delegate during its invocation is not part of that invocation, so placeCandle is first
        // checked on a later deselection.
        placeCandlePopUp.SetUp();
        CommonReferences.instance.popUpsToReload.Add(placeCandlePopUp.ID);
        CommonReferences.instance.OnPlaceableDeselected -= placeBenchesShowPopUp;
        rotatePlaceablePopUp.SetUp();
        CommonReferences.instance.popUpsToReload.Add(rotatePlaceablePopUp.ID);
        // placeBenches is queued after both follow-ups are armed but ahead of anything they queue
        // later.
        AddToPopUpQueue(placeBenchesPopUp);
    }
    static List<GameObject> benchesCallback(){
        // Finds the Seat components present in the scene at the moment the callback runs.
        Seat[] seats = GameObject.FindObjectsOfType<Seat>();
        if(seats!=null){
            if(seats.Length > 0){
                List<GameObject> arrows = new List<GameObject>();
                for(int i=0;i< seats.Length;i++){
                    // Only seats flagged mainSeat get an arrow, 1 unit above their placeable; if
                    // seats exist but none is a main seat, an empty list comes back rather than
                    // null.
                    if(seats[i].mainSeat)
                        arrows.Add(SpawnArrow(seats[i].placeable.gameObject.transform.position + new Vector3(0,1f,0)));
                }
                return arrows;
            }
        }
        // No seats in the scene gives null.
        return null;
    }

    public static TutorialPopUp placeCandlePopUp = new TutorialPopUp(36,placeCandlePopUpGenString,placeCandleSetUp,candlesCallback);
    static string placeCandlePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp36");
    }
    static void placeCandleSetUp(){
        // Armed by placeBenchesShowPopUp, not by SetUpPopUps.
        CommonReferences.instance.OnPlaceableDeselected += placeCandleShowPopUp;
    }
    static void placeCandleShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Something must still be selected when the deselect event is handled; otherwise the
        // handler returns and stays subscribed.
        if(SelectObject.instance.selectedGameObject == null) return;
        // GetAllTavernSeats runs before FindAvailableSeats; its return value is not used here.
        TavernSeatingManager.instance.GetAllTavernSeats();
        // Fewer than six available seats keeps waiting; for example 5 returns and 6 goes on to
        // queue.
        if(TavernSeatingManager.instance.FindAvailableSeats().Length < 6) return;
        
        CommonReferences.instance.OnPlaceableDeselected -= placeCandleShowPopUp;
        // Arms the stock-bar pop-up, which then checks on later deselections for candle-type items
        // on tables.
        stockBarPopUp.SetUp();
        CommonReferences.instance.popUpsToReload.Add(stockBarPopUp.ID);
        AddToPopUpQueue(placeCandlePopUp);
    }
    static List<GameObject> candlesCallback(){
        // Finds the LightSource components present in the scene at the moment the callback runs.
        LightSource[] lightSources = GameObject.FindObjectsOfType<LightSource>();
        if(lightSources!=null){
            if(lightSources.Length > 0){
                List<GameObject> arrows = new List<GameObject>();
                for(int i=0;i< lightSources.Length;i++){
                    ItemSetup itemSetup = lightSources[i].GetComponent<ItemSetup>();
                    Placeable placeable = lightSources[i].GetComponent<Placeable>();
                    // Marks only light sources whose item id is 23 and whose placeable is not on a
                    // surface (currentSurface null); the same id 23 is what stockBarShowPopUp
                    // looks for on table surfaces. Lights missing either component are skipped.
                    if(itemSetup != null && itemSetup.item != null && itemSetup.item.id == 23 && placeable != null && placeable.currentSurface == null)
                        arrows.Add(SpawnArrow(lightSources[i].gameObject.transform.position + new Vector3(0,0.3f,0)));
                }
                return arrows;
            }
        }
        // No light sources in the scene gives null; light sources with no match give an empty
        // list.
        return null;
    }

    public static TutorialPopUp stockBarPopUp = new TutorialPopUp(37,stockBarPopUpGenString,stockBarSetUp,stockBarCallback);
    static string stockBarPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp37");
    }
    static void stockBarSetUp(){
        // Armed by placeCandleShowPopUp, not by SetUpPopUps.
        CommonReferences.instance.OnPlaceableDeselected += stockBarShowPopUp;
    }
    static void stockBarShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        bool candleFound = false;
        // Looks through every placed Table and the transforms on its surface for a child placeable
        // whose item id is 23.
        foreach(Placeable placeable in CommonReferences.instance.currentPlaceables){
            if(placeable != null){
                if(placeable.GetComponent<Table>() != null){
                    // Walks the table's placeableSurface.transformsOnSurface, skipping destroyed
                    // or null children and children without the placeable, item setup or item
                    // needed for the id check.
                    foreach(Transform child in placeable.placeableSurface.transformsOnSurface){
                        if(child != null){
                            Placeable childPlaceable = child.GetComponent<Placeable>();
                            if(childPlaceable != null && childPlaceable.itemSetup != null && childPlaceable.itemSetup.item != null && childPlaceable.itemSetup.item.id == 23){
                                candleFound = true;
                                break;
                            }
                        }
                    }
                    
                }
                // The inner break only leaves the surface loop; this check leaves the outer loop
                // once a match is found.
                if(candleFound) break;
            }
        }
        // With no id 23 item on any table, the handler stays subscribed for the next deselection.
        if(!candleFound) return;

        CommonReferences.instance.OnPlaceableDeselected -= stockBarShowPopUp;
        AddToPopUpQueue(stockBarPopUp);
        // Chains readyToOpen, and its ID is recorded for reload.
        readyToOpenPopUp.SetUp();
        CommonReferences.instance.popUpsToReload.Add(readyToOpenPopUp.ID);
    }
    static List<GameObject> stockBarCallback(){
        // Points at the centre of the bar's BoxCollider2D bounds; null when there is no BarManager
        // or it has no such collider.
        BoxCollider2D barArea = BarManager.instance?.GetComponent<BoxCollider2D>();
        if(barArea != null)
            return new List<GameObject>{SpawnArrow(barArea.bounds.center)};
        return null;
    }

    public static TutorialPopUp rotatePlaceablePopUp = new TutorialPopUp(38,rotatePlaceablePopUpGenString,rotatePlaceableSetUp,null);
    static string rotatePlaceablePopUpGenString(){
        // Fills the placeholder with the display string of the rotate action.
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp38"),Utils.GetDisplayString(PlayerInputs.instance.rotateAction,true));
    }
    static void rotatePlaceableSetUp(){
        // Armed by placeBenchesShowPopUp; queues on the next placeable selection.
        CommonReferences.instance.OnPlaceableSelected += rotatePlaceableShowPopUp;
    }
    static void rotatePlaceableShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnPlaceableSelected -= rotatePlaceableShowPopUp;
        AddToPopUpQueue(rotatePlaceablePopUp);
    }

    public static TutorialPopUp barStockPopUp = new TutorialPopUp(39,barStockPopUpGenString,barStockSetUp,null);
    static string barStockPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp39");
    }
    static void barStockSetUp(){
        // Subscribes to the ItemContainer component on the bar's GameObject; opening that
        // container is the trigger.
        BarManager.instance.GetComponent<ItemContainer>().OnOpened += barStockShowPopUp;
    }
    static void barStockShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        BarManager.instance.GetComponent<ItemContainer>().OnOpened -= barStockShowPopUp;
        AddToPopUpQueue(barStockPopUp);
    }

    public static TutorialPopUp beerTapPopUp = new TutorialPopUp(40,beerTapPopUpGenString,beerTapSetUp,null);
    static string beerTapPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp40");
    }
    static void beerTapSetUp(){
        // Closing the bar's ItemContainer queues this pop-up and also arms readyToOpen.
        BarManager.instance.GetComponent<ItemContainer>().OnClosed += beerTapShowPopUp;
    }
    static void beerTapShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        BarManager.instance.GetComponent<ItemContainer>().OnClosed -= beerTapShowPopUp;
        // readyToOpen listens to the same OnClosed event; added during this raise, it is first
        // checked on a later close.
        readyToOpenPopUp.SetUp();
        CommonReferences.instance.popUpsToReload.Add(readyToOpenPopUp.ID);
        AddToPopUpQueue(beerTapPopUp);
    }

    public static TutorialPopUp readyToOpenPopUp = new TutorialPopUp(41,readyToOpenPopUpGenString,readyToOpenSetUp,readyToOpenCallback);
    static string readyToOpenPopUpGenString(){
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp41"),Utils.GetDisplayString(TavernManager.instance.openTavernAction,true));
    }
    static void readyToOpenSetUp(){
        // Two triggers: closing the bar's ItemContainer or closing any tap. Either one queues the
        // pop-up and removes both handlers.
        BarManager.instance.GetComponent<ItemContainer>().OnClosed += readyToOpenShowPopUp;
        CommonReferences.instance.OnAnyTapClosed += readyToOpenShowPopUp;
    }
    /// <summary>
    /// readyToOpen can be armed by both stockBar and beerTap, each adding a subscription; each
    /// firing removes one, and the seen check in AddToPopUpQueue stops a second queue.
    /// </summary>
    static void readyToOpenShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        BarManager.instance.GetComponent<ItemContainer>().OnClosed -= readyToOpenShowPopUp;
        CommonReferences.instance.OnAnyTapClosed -= readyToOpenShowPopUp;
        AddToPopUpQueue(readyToOpenPopUp);
    }
    static List<GameObject> readyToOpenCallback(){
        // The arrow sits exactly on the open/close button, the control named by the action in the
        // text.
        return new List<GameObject>{SpawnArrow(TavernUI.instance.openCloseButton.transform.position)};
    }

    public static TutorialPopUp noStockPopUp = new TutorialPopUp(42,noStockPopUpGenString,noStockSetUp,null);
    static string noStockPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp42");
    }
    static void noStockSetUp(){
        CommonReferences.instance.OnBarNoStock += noStockShowPopUp;
    }
    static void noStockShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnBarNoStock -= noStockShowPopUp;
        AddToPopUpQueue(noStockPopUp);
    }

    public static TutorialPopUp noSeatsPopUp = new TutorialPopUp(43,noSeatsPopUpGenString,noSeatsSetUp,null);
    static string noSeatsPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp43");
    }
    static void noSeatsSetUp(){
        // Checked at each tavern opening until one happens with no available seats.
        TavernManager.instance.OnTavernOpen += noSeatsShowPopUp;
    }
    static void noSeatsShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Any available seat at opening returns and keeps the handler; unlike placeCandle and
        // twoNewQuests, this check does not call GetAllTavernSeats first.
        if(TavernSeatingManager.instance.FindAvailableSeats().Length > 0) return;
        TavernManager.instance.OnTavernOpen -= noSeatsShowPopUp;
        AddToPopUpQueue(noSeatsPopUp);
    }

    public static TutorialPopUp lastOrdersPopUp = new TutorialPopUp(44,lastOrdersPopUpGenString,lastOrdersSetUp,lastOrdersCallback);
    static string lastOrdersPopUpGenString(){
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp44"),Utils.GetDisplayString(TavernManager.instance.openTavernAction,true));
    }
    static void lastOrdersSetUp(){
        TavernManager.instance.OnTavernLastOrders += lastOrdersShowPopUp;
    }
    static void lastOrdersShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Last orders with no customers in the tavern is skipped and the handler stays subscribed.
        if(TavernManager.instance.customers.Count == 0) return;
        TavernManager.instance.OnTavernLastOrders -= lastOrdersShowPopUp;
        AddToPopUpQueue(lastOrdersPopUp);
    }
    static List<GameObject> lastOrdersCallback(){
        // Same open/close button arrow as readyToOpen, lastOrders, firstQuestClose and
        // tavernOpenLate use.
        return new List<GameObject>{SpawnArrow(TavernUI.instance.openCloseButton.transform.position)};
    }

    public static TutorialPopUp firstQuestCloseTavernPopUp = new TutorialPopUp(45,firstQuestCloseTavernPopUpGenString,firstQuestCloseTavernSetUp,firstQuestCloseCallback);
    static string firstQuestCloseTavernPopUpGenString(){
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp45"),Utils.GetDisplayString(TavernManager.instance.openTavernAction,true));
    }
    static void firstQuestCloseTavernSetUp(){
        QuestTooltip.instance.OnCompleteQuestClose += firstQuestCloseTavernShowPopUp;
    }
    /// <summary>
    /// The quest argument is not read, so the first completed-quest close of any quest qualifies.
    /// </summary>
    static void firstQuestCloseTavernShowPopUp(ActiveQuest activeQuest){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Arms placeNewItems, which then waits for the tavern to close.
        placeNewItemsPopUp.SetUp();
        CommonReferences.instance.popUpsToReload.Add(placeNewItemsPopUp.ID);
        QuestTooltip.instance.OnCompleteQuestClose -= firstQuestCloseTavernShowPopUp;
        AddToPopUpQueue(firstQuestCloseTavernPopUp);
    }
    static List<GameObject> firstQuestCloseCallback(){
        return new List<GameObject>{SpawnArrow(TavernUI.instance.openCloseButton.transform.position)};
    }

    public static TutorialPopUp goCraftPopUp = new TutorialPopUp(46,goCraftPopUpGenString,goCraftSetUp,null);
    static string goCraftPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp46");
    }
    static void goCraftSetUp(){
        QuestTooltip.instance.OnCompleteQuestClose += goCraftShowPopUp;
    }
    static void goCraftShowPopUp(ActiveQuest activeQuest){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only the quest with id 9 qualifies; other quest closes keep the handler subscribed.
        if(activeQuest.quest == null || activeQuest.quest.id != 9) return;
        QuestTooltip.instance.OnCompleteQuestClose -= goCraftShowPopUp;
        // The handler is removed once quest 9 closes, even when the CraftingRoom lock is already
        // unlocked. In that case nothing is queued and the ID is not marked seen, so a later
        // SetUpPopUps call would arm it again.
        if(!ContentLocksManager.instance.contentLocks[ContentLockID.CraftingRoom].unlocked)
            AddToPopUpQueue(goCraftPopUp);
    }

    public static TutorialPopUp repMilestonePopUp = new TutorialPopUp(47,repMilestonePopUpGenString,repMilestoneSetUp,null);
    static string repMilestonePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp47");
    }
    static void repMilestoneSetUp(){
        TavernReputation.instance.OnTavernRepMilestoneChanged += repMilestoneShowPopUp;
    }
    /// <summary>
    /// The new milestone value is not read; the first milestone change of any size queues the
    /// pop-up.
    /// </summary>
    static void repMilestoneShowPopUp(int rep){
        if(!TutorialManager.instance.TutorialEnabled) return;
        TavernReputation.instance.OnTavernRepMilestoneChanged -= repMilestoneShowPopUp;
        AddToPopUpQueue(repMilestonePopUp);
    }

    public static TutorialPopUp placeNewItemsPopUp = new TutorialPopUp(48,placeNewItemsPopUpGenString,placeNewItemsSetUp,null);
    static string placeNewItemsPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp48");
    }
    static void placeNewItemsSetUp(){
        // Armed by firstQuestCloseTavernShowPopUp; queues at the next tavern close.
        TavernManager.instance.OnTavernClose += placeNewItemsShowPopUp;
    }
    static void placeNewItemsShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        TavernManager.instance.OnTavernClose -= placeNewItemsShowPopUp;
        AddToPopUpQueue(placeNewItemsPopUp);
    }

    public static TutorialPopUp aboutToPassOutPopUp = new TutorialPopUp(49,aboutToPassOutPopUpGenString,aboutToPassOutSetUp,null);
    static string aboutToPassOutPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp49");
    }
    static void aboutToPassOutSetUp(){
        WorldTime.instance.OnTickTime += aboutToPassOutShowPopUp;
    }
    static void aboutToPassOutShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Runs on every tick and passes only while the game hour is 2; every other hour returns
        // and waits for later ticks.
        if(WorldTime.instance.CurrentGameDate.hour != 2) return;
        WorldTime.instance.OnTickTime -= aboutToPassOutShowPopUp;
        AddToPopUpQueue(aboutToPassOutPopUp);
    }

    public static TutorialPopUp tavernVisionPopUp = new TutorialPopUp(50,tavernVisionPopUpGenString,tavernVisionSetUp,null);
    static string tavernVisionPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp50");
    }
    static void tavernVisionSetUp(){
        // If vision is already active when armed, the show handler runs at once and no
        // subscription is made; otherwise it waits for activation.
        if(TavernVisionManager.instance.Active) tavernVisionShowPopUp(true);
        else TavernVisionManager.instance.OnVisionActivate += tavernVisionShowPopUp;
    }
    static void tavernVisionShowPopUp(bool active){
        // Activation events carrying false, meaning vision switched off, return and keep the
        // handler subscribed.
        if(!TutorialManager.instance.TutorialEnabled || !active) return;
        TavernVisionManager.instance.OnVisionActivate -= tavernVisionShowPopUp;
        AddToPopUpQueue(tavernVisionPopUp);
        // Queues cleanFloorDirt straight after the vision pop-up, so it follows it in the queue
        // when floor dirt exists.
        cleanFloorDirtShowPopUp();
    }

    public static TutorialPopUp cleanFloorDirtPopUp = new TutorialPopUp(51,cleanFloorDirtPopUpGenString,cleanFloorDirtSetUp,null);
    static string cleanFloorDirtPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp51");
    }
    /// <summary>
    /// SetUp subscribes nothing; cleanFloorDirtShowPopUp is private to this class and is reached
    /// only from tavernVisionShowPopUp.
    /// </summary>
    static void cleanFloorDirtSetUp(){
        
    }
    static void cleanFloorDirtShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // With no floor dirt in the tavern when vision activates, cleanFloorDirt is not queued at
        // that point.
        if(CommonReferences.instance.tavernFloorDirt.Count == 0) return;
        AddToPopUpQueue(cleanFloorDirtPopUp);
    }

    public static TutorialPopUp youHaveAQuestPopUp = new TutorialPopUp(52,youHaveAQuestPopUpGenString,youHaveAQuestSetUp,youHaveAQuestCallback);
    static string youHaveAQuestPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp52");
    }
    static void youHaveAQuestSetUp(){
        // Shares OnTavernOpen with buildRep, noSeats and the heat pop-up's second trigger, so one
        // opening can queue several of them.
        TavernManager.instance.OnTavernOpen += youHaveAQuestShowPopUp;
    }
    static void youHaveAQuestShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        TavernManager.instance.OnTavernOpen -= youHaveAQuestShowPopUp;
        AddToPopUpQueue(youHaveAQuestPopUp);
    }
    static List<GameObject> youHaveAQuestCallback(){
        // No arrow when the quest log is already open; otherwise one arrow 0.1 up and 0.1 right of
        // the quest log's arrow.
        if(!QuestLogUI.instance.open)
            return new List<GameObject>{SpawnArrow(QuestLogUI.instance.questArrow.gameObject.transform.position + new Vector3(0.1f,0.1f,0))};
        return null;
    }

    public static TutorialPopUp buildRepPopUp = new TutorialPopUp(53,buildRepPopUpGenString,buildRepSetUp,null);
    static string buildRepPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp53");
    }
    static void buildRepSetUp(){
        // buildRepPopUp is listed in nonAutoSetUp, so SetUpPopUps does not arm it.
        TavernManager.instance.OnTavernOpen += buildRepShowPopUp;
    }
    static void buildRepShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        TavernManager.instance.OnTavernOpen -= buildRepShowPopUp;
        AddToPopUpQueue(buildRepPopUp);
    }

    public static TutorialPopUp tavernOpenLatePopUp = new TutorialPopUp(54,tavernOpenLatePopUpGenString,tavernOpenLateSetUp,tavernOpenLateCallback);
    static string tavernOpenLatePopUpGenString(){
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp54"),Utils.GetDisplayString(TavernManager.instance.openTavernAction,true));
    }
    static void tavernOpenLateSetUp(){
        WorldTime.instance.OnTickTime += tavernOpenLateShowPopUp;
    }
    static void tavernOpenLateShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Queues on the first tick during hour 1 while the tavern is open and not in last orders;
        // any other combination keeps checking on later ticks.
        if(TavernManager.instance.Open && !TavernManager.instance.LastOrders && WorldTime.instance.CurrentGameDate.hour == 1){
            WorldTime.instance.OnTickTime -= tavernOpenLateShowPopUp;
            AddToPopUpQueue(tavernOpenLatePopUp);
        }
    }
    static List<GameObject> tavernOpenLateCallback(){
        return new List<GameObject>{SpawnArrow(TavernUI.instance.openCloseButton.transform.position)};
    }

    public static TutorialPopUp requirementNotMetPopUp = new TutorialPopUp(55,requirementNotMetPopUpGenString,requirementNotMetSetUp,null);
    static string requirementNotMetPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp55");
    }
    static void requirementNotMetSetUp(){
        // Raised by the modifier UI when a requirement is not met; the first raise queues the
        // pop-up.
        ModifierUI.instance.OnRequirementNotMet += requirementNotMetShowPopUp;
    }
    static void requirementNotMetShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        ModifierUI.instance.OnRequirementNotMet -= requirementNotMetShowPopUp;
        AddToPopUpQueue(requirementNotMetPopUp);
    }

    public static TutorialPopUp makePorridgePopUp = new TutorialPopUp(56,makePorridgePopUpGenString,makePorridgeSetUp,null);
    static string makePorridgePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp56");
    }
    static void makePorridgeSetUp(){
        ModifierUI.instance.OnOpenUI += makePorridgeShowPopUp;
    }
    static void makePorridgeShowPopUp(Crafter crafter, Recipe recipe){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Needs the modifier UI opened with recipe id 74; a null recipe or another id keeps the
        // handler subscribed.
        if(recipe == null || recipe.id != 74) return;
        ModifierUI.instance.OnOpenUI -= makePorridgeShowPopUp;
        AddToPopUpQueue(makePorridgePopUp);
    }

    public static TutorialPopUp finishedPorridgePopUp = new TutorialPopUp(57,finishedPorridgePopUpGenString,finishedPorridgeSetUp,null);
    static string finishedPorridgePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp57");
    }
    static void finishedPorridgeSetUp(){
        QuestTooltip.instance.OnCompleteQuestClose += finishedPorridgeShowPopUp;
    }
    static void finishedPorridgeShowPopUp(ActiveQuest activeQuest){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only the close of quest id 11 qualifies; null quests and other ids keep the handler
        // waiting.
        if(activeQuest != null && activeQuest.quest != null && activeQuest.quest.id == 11){
            QuestTooltip.instance.OnCompleteQuestClose -= finishedPorridgeShowPopUp;
            AddToPopUpQueue(finishedPorridgePopUp);
        }
    }

    public static TutorialPopUp maltingStartedPopUp = new TutorialPopUp(58,maltingStartedPopUpGenString,maltingStartedSetUp,null);
    static string maltingStartedPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp58");
    }
    static void maltingStartedSetUp(){
        CommonReferences.instance.OnCraftingStarted += maltingStartedShowPopUp;
    }
    static void maltingStartedShowPopUp(Recipe recipe){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only crafting starts of recipe id 25 qualify; the generic craftingStarted pop-up takes
        // any recipe.
        if(recipe == null || recipe.id != 25) return;
        CommonReferences.instance.OnCraftingStarted -= maltingStartedShowPopUp;
        AddToPopUpQueue(maltingStartedPopUp);
    }

    public static TutorialPopUp maltingDonePopUp = new TutorialPopUp(59,maltingDonePopUpGenString,maltingDoneSetUp,null);
    static string maltingDonePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp59");
    }
    static void maltingDoneSetUp(){
        QuestTooltip.instance.OnCompleteQuestClose += maltingDoneShowPopUp;
    }
    static void maltingDoneShowPopUp(ActiveQuest activeQuest){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only the close of quest id 10 qualifies.
        if(activeQuest != null && activeQuest.quest != null && activeQuest.quest.id == 10){
            QuestTooltip.instance.OnCompleteQuestClose -= maltingDoneShowPopUp;
            AddToPopUpQueue(maltingDonePopUp);
        }
    }

    public static TutorialPopUp wortDonePopUp = new TutorialPopUp(60,wortDonePopUpGenString,wortDoneSetUp,null);
    static string wortDonePopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp60");
    }
    static void wortDoneSetUp(){
        CommonReferences.instance.OnAnyItemCrafted += wortDoneShowPopUp;
    }
    static void wortDoneShowPopUp(ItemInstance itemInstance){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only a crafted item whose id is 19 qualifies; a null instance or item returns early
        // without touching the subscription.
        if(itemInstance == null || itemInstance.GetItem() == null || itemInstance.GetItem().id != 19) return;
        CommonReferences.instance.OnAnyItemCrafted -= wortDoneShowPopUp;
        AddToPopUpQueue(wortDonePopUp);
    }

    public static TutorialPopUp startCraftingPopUp = new TutorialPopUp(61,startCraftingPopUpGenString,startCraftingSetUp,null);
    static string startCraftingPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp61");
    }
    static void startCraftingSetUp(){
        PlayerController.instance.OnLocationChanged += startCraftingShowPopUp;
    }
    static void startCraftingShowPopUp(Locations location){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only arrival in the crafting room counts; other locations keep the handler waiting.
        if(location != Locations.CraftingRoom) return;
        PlayerController.instance.OnLocationChanged -= startCraftingShowPopUp;
        AddToPopUpQueue(startCraftingPopUp);
    }

    public static TutorialPopUp firstBeerPopUp = new TutorialPopUp(62,firstBeerPopUpGenString,firstBeerSetUp,null);
    static string firstBeerPopUpGenString(){
        // Fills the placeholder with the display string of the talent UI toggle action.
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp62"),Utils.GetDisplayString(TalentUI.instance.toggleAction,true));
    }
    static void firstBeerSetUp(){
        CommonReferences.instance.OnAnyItemCrafted += firstBeerShowPopUp;
    }
    static void firstBeerShowPopUp(ItemInstance itemInstance){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Any crafted item that is a Keg qualifies; the id-based wortDone check on the same event
        // is separate.
        if(itemInstance == null || itemInstance.GetItem() == null || itemInstance.GetItem() is not Keg) return;
        CommonReferences.instance.OnAnyItemCrafted -= firstBeerShowPopUp;
        AddToPopUpQueue(firstBeerPopUp);
    }

    public static TutorialPopUp outSideTavernPopUp = new TutorialPopUp(63,outSideTavernPopUpGenString,outSideTavernSetUp,null);
    static string outSideTavernPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp63");
    }
    static void outSideTavernSetUp(){
        CommonReferences.instance.OnTravelWithZonesFinished += outSideTavernShowPopUp;
    }
    static void outSideTavernShowPopUp(TravelZone from, TravelZone to){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only a trip that ends in a zone marked outside counts; the origin zone is not read.
        if(!to.outside) return;
        CommonReferences.instance.OnTravelWithZonesFinished -= outSideTavernShowPopUp;
        AddToPopUpQueue(outSideTavernPopUp);
    }

    public static TutorialPopUp randomIngredientsPopUp = new TutorialPopUp(64,randomIngredientsPopUpGenString,randomIngredientsSetUp,null);
    static string randomIngredientsPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp64");
    }
    static void randomIngredientsSetUp(){
        OrderUI.instance.OnCategorySelected += randomIngredientsShowPopUp;
    }
    static void randomIngredientsShowPopUp(Category category){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only selecting the Food category counts; other categories keep the handler subscribed.
        if(category != Category.Food) return;
        OrderUI.instance.OnCategorySelected -= randomIngredientsShowPopUp;
        AddToPopUpQueue(randomIngredientsPopUp);
    }

    public static TutorialPopUp twoNewQuestsPopUp = new TutorialPopUp(66,twoNewQuestsGenString,twoNewQuestsSetUp,null);
    static string twoNewQuestsGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp66");
    }
    static void twoNewQuestsSetUp(){
        CommonReferences.instance.OnPlaceableDeselected += twoNewQuestsShowPopUp;
    }
    static void twoNewQuestsShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        TavernSeatingManager.instance.GetAllTavernSeats();
        // Same seat check as placeCandle with a higher bar: fewer than twelve available seats
        // keeps waiting, so 11 returns and 12 queues.
        if(TavernSeatingManager.instance.FindAvailableSeats().Length < 12) return;
        CommonReferences.instance.OnPlaceableDeselected -= twoNewQuestsShowPopUp;
        AddToPopUpQueue(twoNewQuestsPopUp);
    }

    public static TutorialPopUp addPorridgeToStockPopUp = new TutorialPopUp(67,addPorridgeToStockGenString,addPorridgeToStockSetUp,addPorridgeCallback);
    static string addPorridgeToStockGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp67");
    }
    static void addPorridgeToStockSetUp(){
        QuestTooltip.instance.OnCompleteQuestClose += addPorridgeToStockShowPopUp;
    }
    static void addPorridgeToStockShowPopUp(ActiveQuest activeQuest){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Only the close of quest id 7 qualifies.
        if(activeQuest.quest == null || activeQuest.quest.id != 7) return;
        QuestTooltip.instance.OnCompleteQuestClose -= addPorridgeToStockShowPopUp;
        AddToPopUpQueue(addPorridgeToStockPopUp);
        // Chains addGrog after queuing, and its ID is recorded for reload.
        addGrogPopUp.SetUp();
        CommonReferences.instance.popUpsToReload.Add(addGrogPopUp.ID);
    }
    static List<GameObject> addPorridgeCallback(){
        BoxCollider2D barArea = BarManager.instance?.GetComponent<BoxCollider2D>();
        if(barArea != null)
            return new List<GameObject>{SpawnArrow(barArea.bounds.center)};
        return null;
    }

    public static TutorialPopUp waitForPorridgePopUp = new TutorialPopUp(68,waitForPorridgeGenString,waitForPorridgeSetUp,null);
    static string waitForPorridgeGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp68");
    }
    static void waitForPorridgeSetUp(){
        CommonReferences.instance.OnCraftingStarted += waitForPorridgeShowPopUp;
    }
    static void waitForPorridgeShowPopUp(Recipe recipe){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Same recipe id 74 as makePorridgeShowPopUp, but triggered by crafting starting rather
        // than by the modifier UI opening.
        if(recipe == null || recipe.id != 74) return;
        CommonReferences.instance.OnCraftingStarted -= waitForPorridgeShowPopUp;
        AddToPopUpQueue(waitForPorridgePopUp);
    }

    public static TutorialPopUp cantPlaceLargeItemPopUp = new TutorialPopUp(69,cantPlaceLargeItemGenString,cantPlaceLargeItemSetUp,null);
    static string cantPlaceLargeItemGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp69");
    }
    static void cantPlaceLargeItemSetUp(){
        // Raised when something requires the tavern to be closed; the first raise queues the
        // pop-up.
        CommonReferences.instance.OnTavernMustBeClosed += cantPlaceLargeItemShowPopUp;
    }
    static void cantPlaceLargeItemShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnTavernMustBeClosed -= cantPlaceLargeItemShowPopUp;
        AddToPopUpQueue(cantPlaceLargeItemPopUp);
    }

    public static TutorialPopUp day2GoOrderPopUp = new TutorialPopUp(70,day2GoOrderGenString,day2GoOrderSetUp,null);
    static string day2GoOrderGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp70");
    }
    static void day2GoOrderSetUp(){
        PlayerController.instance.OnLocationChanged += day2GoOrderShowPopUp;
    }
    static void day2GoOrderShowPopUp(Locations location){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Needs arrival in the tavern on a Tuesday with nightNextDay unset; other combinations
        // keep the handler subscribed.
        if(location == Locations.Tavern && WorldTime.instance.CurrentGameDate.day == Day.Tue && !WorldTime.instance.nightNextDay){
            PlayerController.instance.OnLocationChanged -= day2GoOrderShowPopUp;
            AddToPopUpQueue(day2GoOrderPopUp);
        }
    }

    public static TutorialPopUp endOfDemoPopUp = new TutorialPopUp(71,endOfDemoGenString,endOfDemoSetUp,endOfDemoRestart);
    static string endOfDemoGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp71");
    }
    static void endOfDemoSetUp(){
        
    }
    /// <summary>
    /// With an empty SetUp, this public method is the only path in this class that queues ID 71. It
    /// has no enabled check of its own and relies on AddToPopUpQueue for it.
    /// </summary>
    public static void endOfDemoShowPopUp(){
        AddToPopUpQueue(endOfDemoPopUp);
    }
    static List<GameObject> endOfDemoRestart(){
        // When the callback runs it returns no arrows and instead subscribes GoToTitleScreen to
        // OnMinimise; nothing in this class removes that subscription.
        TutorialManager.instance.OnMinimise += PauseMenuUI.instance.GoToTitleScreen;
        return null;
    }

    public static TutorialPopUp closeTavernLatePopUp = new TutorialPopUp(73,closeTavernLateGenString,closeTavernLateSetUp,null);
    static string closeTavernLateGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp73");
    }
    static void closeTavernLateSetUp(){
        WorldTime.instance.OnNextDay += closeTavernLateShowPopUp;
    }
    static void closeTavernLateShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        // Passes when a new day starts while the tavern is still open and not in last orders;
        // otherwise it waits for the next day change.
        if(TavernManager.instance.Open && !TavernManager.instance.LastOrders){
            WorldTime.instance.OnNextDay -= closeTavernLateShowPopUp;
            AddToPopUpQueue(closeTavernLatePopUp);
        }
    }

    public static TutorialPopUp addGrogPopUp = new TutorialPopUp(74,addGrogGenString,addGrogSetUp,addGrogCallback);
    static string addGrogGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp74");
    }
    static void addGrogSetUp(){
        // Subscribes to BarManager's barContents rather than to the ItemContainer component the
        // other bar pop-ups fetch with GetComponent.
        BarManager.instance.barContents.OnClosed += addGrogShowPopUp;
    }
    static void addGrogShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        BarManager.instance.barContents.OnClosed -= addGrogShowPopUp;
        AddToPopUpQueue(addGrogPopUp);
    }
    static List<GameObject> addGrogCallback(){
        // Points 0.2 above the first beer tap, so beerTaps needs at least one entry when the
        // callback runs.
        return new List<GameObject>{SpawnArrow(BarManager.instance.beerTaps[0].transform.position + new Vector3(0,0.2f,0))};
    }

    public static TutorialPopUp placeFromActionbarPopUp = new TutorialPopUp(75,placeFromActionbarGenString,placeFromActionbarSetUp,null);
    static string placeFromActionbarGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp75");
    }
    static void placeFromActionbarSetUp(){
        // Picking up any placeable queues the pop-up on the first raise.
        CommonReferences.instance.OnAnyPlaceablePickedUp += placeFromActionbarShowPopUp;
    }
    static void placeFromActionbarShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnAnyPlaceablePickedUp -= placeFromActionbarShowPopUp;
        AddToPopUpQueue(placeFromActionbarPopUp);
    }

    public static TutorialPopUp petCatPopUp = new TutorialPopUp(76,petCatPopUpGenString,petCatPopUpSetUp,null);
    static string petCatPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp76");
    }
    static void petCatPopUpSetUp(){
        // Petting the cat queues the pop-up on the first raise.
        CommonReferences.instance.OnPetCat += petCatPopUpShowPopUp;
    }
    static void petCatPopUpShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        CommonReferences.instance.OnPetCat -= petCatPopUpShowPopUp;
        AddToPopUpQueue(petCatPopUp);
    }

    public static TutorialPopUp customerAskRoomPopUp = new TutorialPopUp(77,rentRoomPopUpGenString,rentRoomPopUpSetUp,null);
    static string rentRoomPopUpGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp77");
    }
    static void rentRoomPopUpSetUp(){
        // Opening the rent-room UI queues the pop-up stored in customerAskRoomPopUp.
        RentRoomUI.instance.OnUIOpen += rentRoomPopUpShowPopUp;
    }
    static void rentRoomPopUpShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        RentRoomUI.instance.OnUIOpen -= rentRoomPopUpShowPopUp;
        AddToPopUpQueue(customerAskRoomPopUp);
    }

    public static TutorialPopUp enterRentRoomPopUp = new TutorialPopUp(78,enterRentRoomGenString,enterRentRoomSetUp,null);
    static string enterRentRoomGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp78");
    }
    static void enterRentRoomSetUp(){
        PlayerController.instance.OnLocationChanged += enterRentRoomShowPopUp;
    }
    static void enterRentRoomShowPopUp(Locations location){
        // The location is checked before the enabled flag; either failing returns with the handler
        // still subscribed.
        if(location != Locations.RentedRoom) return;
        if(!TutorialManager.instance.TutorialEnabled) return;
        PlayerController.instance.OnLocationChanged -= enterRentRoomShowPopUp;
        AddToPopUpQueue(enterRentRoomPopUp);
    }

    public static TutorialPopUp rentedRoomAwakePopUp = new TutorialPopUp(79,rentedRoomAwakeGenString,rentedRoomAwakeSetUp,null);
    static string rentedRoomAwakeGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp79");
    }
    static void rentedRoomAwakeSetUp(){
        SaveUI.instance.OnUIClose += rentedRoomAwakeShowPopUp;
    }
    static void rentedRoomAwakeShowPopUp(){
        // Checked each time the save UI closes; the pop-up needs at least one rented room that is
        // not vacant, otherwise the handler stays subscribed.
        if(RentingRoomsManager.instance.rentedRooms.Where(r => !r.Vacant).Any()){
            if(!TutorialManager.instance.TutorialEnabled) return;
            SaveUI.instance.OnUIClose -= rentedRoomAwakeShowPopUp;
            AddToPopUpQueue(rentedRoomAwakePopUp);
        }
    }

    public static TutorialPopUp uniqueItemsPopUp = new TutorialPopUp(80,uniqueItemsGenString,uniqueItemsSetUp,null);
    static string uniqueItemsGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp80");
    }
    static void uniqueItemsSetUp(){
        Trends.instance.OnUniqueItemsCalculated += uniqueItemsShowPopUp;
    }
    static void uniqueItemsShowPopUp(int uniqueItemCount){
        // Fewer than three unique items returns; for example 2 waits and 3 queues.
        if(uniqueItemCount < 3) return;
        if(!TutorialManager.instance.TutorialEnabled) return;
        Trends.instance.OnUniqueItemsCalculated -= uniqueItemsShowPopUp;
        AddToPopUpQueue(uniqueItemsPopUp);
    }

    public static TutorialPopUp trendsPopUp = new TutorialPopUp(81,trendsGenString,trendsSetUp,null);
    static string trendsGenString(){
        return string.Format(LocalisationSystem.instance.GetString("tutorialPopUp81"),Utils.GetDisplayString(CalendarUI.instance.toggleAction,true));
    }
    static void trendsSetUp(){
        RepUnlocksManager.instance.OnRepUnlock += trendsShowPopUp;
    }
    static void trendsShowPopUp(ReputationReward reward){
        // Only the unlock of the trends reward qualifies; other rep unlocks keep the handler
        // subscribed.
        if(reward != RepUnlocksManager.instance.repUnlockTrends) return;
        if(!TutorialManager.instance.TutorialEnabled) return;
        RepUnlocksManager.instance.OnRepUnlock -= trendsShowPopUp;
        AddToPopUpQueue(trendsPopUp);
    }

    public static TutorialPopUp barWithTrendsPopUp = new TutorialPopUp(82,barWithTrendsGenString,barWithTrendsSetUp,null);
    static string barWithTrendsGenString(){
        return LocalisationSystem.instance.GetString("tutorialPopUp82");
    }
    static void barWithTrendsSetUp(){
        // Raised when the bar opens with trends; the first raise queues the pop-up.
        BarManager.instance.OnBarOpenWithTrends += barWithTrendsShowPopUp;
    }
    static void barWithTrendsShowPopUp(){
        if(!TutorialManager.instance.TutorialEnabled) return;
        BarManager.instance.OnBarOpenWithTrends -= barWithTrendsShowPopUp;
        AddToPopUpQueue(barWithTrendsPopUp);
    }

    /// <summary>
    /// Pop-ups armed by SetUpPopUps. It must stay after all pop-up fields, since static
    /// initialisers run in textual order and an earlier position would read null fields.
    /// </summary>
    public static List<TutorialPopUp> autoSetUp = new List<TutorialPopUp>{welcomePopUp,basicControlsPopup,placeablePopUp,placeableSelectedPopUp,craftingFuelPopUp,craftingStartedPopUp,crafterOpenedPopUp,modifiersPopUp,heatLevelPopUp,farmEnterPopUp,seedPlantedPopUp,ordersPopUp,completeRandomOrderPopUp,serveCustomerNormalPopUp,serveCustomerBeerPopUp,customerEnterTavernPopUp,openTechTreePopUp,orderingUIPopUp,expModPopUp,calendarPopUp,staffMenuPopUp,bedroomPopUp,floorDirtPopUp,tableDirtyPopUp,specialEventGuestAddedPopUp,importantGuestSpawnPopUp,passOutPopUp,saveLoadPopUp,comfortPopUp,customerRowdyPopUp,customerNuisancePopUp,placeBenchesPopUp,barStockPopUp,noStockPopUp,noSeatsPopUp,lastOrdersPopUp,firstQuestCloseTavernPopUp,goCraftPopUp,repMilestonePopUp,aboutToPassOutPopUp,youHaveAQuestPopUp,requirementNotMetPopUp,makePorridgePopUp,finishedPorridgePopUp,maltingStartedPopUp,maltingDonePopUp,wortDonePopUp,startCraftingPopUp,firstBeerPopUp,outSideTavernPopUp,randomIngredientsPopUp,twoNewQuestsPopUp,addPorridgeToStockPopUp,waitForPorridgePopUp,cantPlaceLargeItemPopUp,day2GoOrderPopUp,endOfDemoPopUp,closeTavernLatePopUp,placeFromActionbarPopUp,petCatPopUp,customerAskRoomPopUp,enterRentRoomPopUp,rentedRoomAwakePopUp,uniqueItemsPopUp,trendsPopUp,barWithTrendsPopUp};
    /// <summary>
    /// Pop-ups SetUpPopUps leaves alone; all except buildRep have their SetUp called from another
    /// pop-up's handler in this class.
    /// </summary>
    public static List<TutorialPopUp> nonAutoSetUp = new List<TutorialPopUp>{buildRepPopUp,tavernVisionPopUp,placeCandlePopUp,rotatePlaceablePopUp,stockBarPopUp,readyToOpenPopUp,placeNewItemsPopUp,addGrogPopUp};
    /// <summary>
    /// Arms every unseen pop-up in autoSetUp once per call. setUpIDs is local, so a second call
    /// re-subscribes unseen handlers; each firing then removes one subscription and the seen check
    /// in AddToPopUpQueue blocks repeats.
    /// </summary>
    public static void SetUpPopUps(){
        HashSet<int> setUpIDs = new HashSet<int>();
        foreach(TutorialPopUp popUp in autoSetUp){
            // An ID enters setUpIDs only when its pop-up is actually set up, so a repeat is logged
            // only if an earlier entry with that ID was unseen and armed.
            if (setUpIDs.Contains(popUp.ID)) { // Contains is O(1) on average
                Debug.Log("Duplicate tutorial ID found!");
            } else {
                // Already-seen IDs are skipped, so a pop-up shown before SetUpPopUps runs is never
                // subscribed again.
                if(!CommonReferences.instance.seenPopUps.Contains(popUp.ID)){
                    popUp.SetUp();
                    setUpIDs.Add(popUp.ID);
                }
                
            }
        }
    }

    /// <summary>
    /// Queues a pop-up at most once: the enabled flag and seenPopUps are checked first, then the ID
    /// is marked seen at enqueue time rather than when the pop-up is shown.
    /// </summary>
    static void AddToPopUpQueue(TutorialPopUp popUp){
        if(TutorialManager.instance.TutorialEnabled && !CommonReferences.instance.seenPopUps.Contains(popUp.ID)){
            TutorialManager.instance.popUpQueue.Enqueue(popUp);
            CommonReferences.instance.seenPopUps.Add(popUp.ID);
            // Clears the pending mark a chaining handler left in popUpsToReload, so that list
            // holds only armed pop-ups that are not yet queued.
            CommonReferences.instance.popUpsToReload.Remove(popUp.ID);
        }
    }

    /// <summary>
    /// Instantiates the arrow prefab at the given world position with no rotation, parented under
    /// TutorialManager's transform; callers own the returned objects through the lists their
    /// callbacks return.
    /// </summary>
    static GameObject SpawnArrow(Vector3 position){
        return GameObject.Instantiate(CommonReferences.instance.arrowPointPrefab,position,Quaternion.identity,TutorialManager.instance.gameObject.transform);
    }
}
