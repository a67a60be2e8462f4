// Stand-in for andywiecko.BurstTriangulator.Status (Burst Triangulator package): the type alone, as the NodeCanvas AOT list names it.
namespace andywiecko.BurstTriangulator
{
    public enum Status
    {
    }
}
