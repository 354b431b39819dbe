// Stand-in for the Boo runtime's Boo.Lang.Runtime.DynamicDispatching namespace (not available here): only the Dispatcher delegate, so `using` lines resolve.
namespace Boo.Lang.Runtime.DynamicDispatching
{
    public delegate object Dispatcher(object target, object[] args);
}
