// Stand-in for the Boo runtime's Boo.Lang.ICallable (not available here): a value that can be called with an argument array.
namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}
