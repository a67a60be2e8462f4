// Stand-in for Mono.CSharp.FieldBase.Status (Mono's C# compiler): the type alone, as the NodeCanvas AOT list names it.
namespace Mono.CSharp
{
    public class FieldBase
    {
        public enum Status
        {
        }
    }
}
