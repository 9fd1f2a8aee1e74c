/*
 * Enumerates eight int-backed cycle phases, from Safe through Lactation, numbered from zero.
 */
namespace DraroVo.classes
{
    public enum WomanTime : int
    {
        Safe,
        Ovulation,
        Period,
        PeriodForecast,
        Fertility,
        SemiFertility,
        Pregnancy,
        Lactation,
    }
}
