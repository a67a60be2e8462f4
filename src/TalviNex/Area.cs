/*
 * Three kinds of area: ground, wall and water.
 */
namespace TalviNex
{
    public enum Area
    {
        Ground,
        Wall,
        Water,
    }
}
