using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class DayLight : MonoBehaviour
{
    public Color dayColor;
    [SerializeField] Gradient gradient;

    Light2D globalLight;

    private void Start()
    {
        globalLight = GetComponent<Light2D>();
    }

    void Update()
    {
        // Fraction of the day elapsed, from 0 at the day's start towards 1. With a 24-hour day,
        // noon samples the gradient at 0.5.
        dayColor = gradient.Evaluate(WorldTime.instance.currentDayTimeSeconds / (GameDate.HOUR_IN_DAY * GameDate.MIN_IN_HOUR * GameDate.SEC_IN_MIN));
        globalLight.color = dayColor;
    }
}
