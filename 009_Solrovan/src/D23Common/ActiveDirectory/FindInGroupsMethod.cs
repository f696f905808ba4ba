/*
 * Enum with two values, Direct and Recoursive, selecting a group search mode.
 */
namespace D23Common.ActiveDirectory
{
    public enum FindInGroupsMethod
    {
        Direct, Recoursive
    }
}
