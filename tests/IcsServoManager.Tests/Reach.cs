using System.Reflection;
using IcsServoManager;
using Xunit;

// The forms share one X display and the servo stand-in one port: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IcsServoManager.Tests
{
    // Reaches the form's private members the way its own event wiring does.
    static class Reach
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(this object o, string field)
        {
            return (T)o.GetType().GetField(field, Any).GetValue(o);
        }

        public static void Call(this object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, Any).Invoke(o, args);
        }

        public static RSx Rsx(this MainForm form)
        {
            return form.Get<RSx>("rsx");
        }
    }
}
