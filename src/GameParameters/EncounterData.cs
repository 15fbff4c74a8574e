/*
 * Declares the partial EncounterData class with an explicit, empty public parameterless
 * constructor.
 */
namespace GameParameters
{
    public partial class EncounterData
    {
        public EncounterData()
        {
        }
    }
}
