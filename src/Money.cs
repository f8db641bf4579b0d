/*
 * Keeps the balance text in step with the MoneyCalc through its OnMoneyChanged event. It also
 * spawns a short-lived text showing a price at a world position.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The player's purse: holds the balance, shows it, and spawns floating texts for payments.
/// </summary>
public class Money : MonoBehaviour
{
    private static Money _instance;

    public static Money instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Money>();
            }

            return _instance;
        }
    }

    public MoneyCalc balance = new MoneyCalc();

    [SerializeField] TextMeshPro balanceText;
    [SerializeField] TextMeshPro moneyTextPrefab;
    [SerializeField] float moneyTextTime = 2f;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        // Subscribed first and then drawn once, so the starting balance shows before any change.
        balance.OnMoneyChanged += UpdateBalanceText;
        UpdateBalanceText();
    }

    void UpdateBalanceText()
    {
        balanceText.text = balance.ToPrice().ToString();
    }

    public void SpawnMoneyText(Price price, Vector3 position)
    {
        TextMeshPro text = Instantiate(moneyTextPrefab, position, Quaternion.identity);
        text.text = price.ToString();
        // Each floating text destroys itself after moneyTextTime seconds, for example 2.
        Destroy(text.gameObject, moneyTextTime);
    }
}
