/*
 * None is the thirteenth member, with value 12, so NP1200 through NP3200 take 13 to 16.
 */
namespace SyvoVik
{
    public enum PoreTypes
    {
        NP80,
        NP100,
        NP150,
        NP200,
        NP250,
        NP300,
        NP400,
        NP600,
        NP800,
        NP1000,
        NP2000,
        NP4000,
        None,
        NP1200,
        NP1600,
        NP2400,
        NP3200
    }

}
