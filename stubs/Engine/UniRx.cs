// Stand-in for UniRx: the project only has `using UniRx;`. A namespace exists for the compiler only with a type in it.
namespace UniRx
{
    internal static class Namespace { }
}
