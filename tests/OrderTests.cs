/*
 * Drives the order window with scripted mouse input and checks what a checkout costs and where the
 * goods go. Elements finds catalogue or basket entries by name prefix, including inactive ones. At
 * builds the move command for a component. Balance and InBox read the results in copper and in
 * item counts.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// J9: the order window's catalogue and basket, checkout paid from Money into the delivery box.
public class OrderTests
{
    /// <summary>
    /// The true argument includes inactive children, so the entries are found even while the window
    /// is closed.
    /// </summary>
    static OrderElementUI[] Elements(string name) => Scene.OrderUI.GetComponentsInChildren<OrderElementUI>(true).Where(e => e.name.StartsWith(name)).ToArray();
    static string At(Component c) => $"move {c.transform.position.x} {c.transform.position.y}";
    static string Checkout => At(Scene.OrderUI.transform.Find("Content/Checkout"));
    static int Balance => Money.instance.balance.ToCopper();
    /// <summary>
    /// Adds up every delivery box slot holding the item, so an item split over several slots is
    /// counted in full.
    /// </summary>
    static int InBox(Item item) => Scene.DeliveryBox.slots.Where(s => s.ContainsItem(item)).Sum(s => s.Stack);

    [Fact]
    public void TwoOrderedItemsArePaidForAndArriveInTheDeliveryBox()
    {
        Play.Start(tutorials: false);
        OrderElementUI[] catalogue = Elements("Catalogue"), basket = Elements("Basket");   // log 2s, barley 3s
        // "key p" opens the window. The log is clicked once and the barley twice, which puts two
        // barley in the basket.
        Play.Input("key p", At(catalogue[0]), "click", At(catalogue[1]), "click", "click");
        Assert.Equal(("Barley", 2), (basket[1].itemName.text, basket[1].slotUI.Slot.Stack));
        // Each visible catalogue entry shows its star exactly when its item is in the window's
        // ingredients list.
        Assert.All(catalogue.Where(e => e.gameObject.activeSelf), e => Assert.Equal(OrderUI.instance.ingredients.Contains(e.slotUI.Slot.itemInstance.GetItem() as Ingredient), e.transform.Find("Star").gameObject.activeSelf));

        Play.Input(At(basket[1]), "click", Checkout, "click");  // a basket click takes one out
        // One log at 2 silver plus one barley at 3 silver costs 500 copper, taken from a starting
        // balance of 10000.
        Assert.Equal(10000 - 500, Balance);
        Assert.Equal((1, 1), (InBox(Assets.Log), InBox(Assets.Barley)));
        Play.Input(At(Scene.DeliveryBox), "click", At(Scene.DeliveryBox.transform.Find("Content/Slot 1")), "click");
        // After the click the box holds no log, and the player has one log more than the 10 it
        // started with.
        Assert.Equal((0, 1), (InBox(Assets.Log), PlayerInventory.instance.ItemCount(Assets.Log) - 10));
        // The 9500 copper left are shown as 95 silver.
        Assert.Equal("95s", Money.instance.GetComponentInChildren<TMPro.TextMeshPro>().text);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AnOrderBeyondTheBalanceIsRefusedAndTalentsLowerThePrice()
    {
        Play.Start(tutorials: false);
        // Price takes gold, silver and copper in that order, so 85 silver off 10000 copper leaves
        // 1500.
        Money.instance.balance.MinusPrice(new Price(0, 85, 0));              // 15 silver left
        Play.Input("key p");
        OrderElementUI log = Elements("Catalogue").First(e => e.itemName.text == "Log");   // 2 silver
        Play.Input(At(log), "press leftShift", "click", "release leftShift");   // shift: ten at once
        Assert.Equal(10, Elements("Basket")[0].slotUI.Slot.Stack);
        // Ten logs at 2 silver cost 2000 copper, more than the 1500 held, so nothing is paid or
        // delivered.
        Play.Input(Checkout, "click");
        Assert.Equal("Not enough money", Object.FindObjectOfType<ErrorText>().textBox.text);
        Assert.Equal((1500, 0), (Balance, InBox(Assets.Log)));

        TalentAdditions.instance.priceBuyModifier.mod = 0.5f;
        Play.Input(At(log), "click");     // shows the lowered price
        // A buy modifier of 0.5 halves the log from 2 silver to 1 silver and 0 copper.
        Assert.Equal(("1", "0"), (log.silverText.text, log.copperText.text));
        Play.Input(Checkout, "click");
        // The basket kept its ten logs and the click added an eleventh. At 1 silver each the 11
        // cost 1100 copper, leaving 400.
        Assert.Equal((1500 - 11 * 100, 11), (Balance, InBox(Assets.Log)));
        Assert.Empty(StandIn.Errors);
    }
}
