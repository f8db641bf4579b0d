/*
 * Plain data for a scheduled tavern event: its type, game date and description, plus an
 * eventStarted flag that starts false.
 */
using System.Runtime.CompilerServices;

public class TavernEvent
{
    public EventType eventType;

    public GameDate eventDate;

    public string eventDescription;

    public bool eventStarted;

    public TavernEvent(EventType eventType, GameDate eventDate, string eventDescription)
    {
        this.eventType = eventType;
        this.eventDate = eventDate;
        this.eventDescription = eventDescription;
    }
}
