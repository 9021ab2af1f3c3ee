/*
 * Names six parts of a day in order, from EarlyMorning to Evening.
 */
namespace Bradeto
{
    public enum DayPart
    {
        EarlyMorning,
        Morning,
        LunchTime,
        Afternoon,
        SupperTime,
        Evening
    };
}
