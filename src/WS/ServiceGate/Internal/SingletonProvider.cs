/*
 * Holds one shared T per closed generic type, created by its parameterless constructor on the
 * first read of Instance and returned on every later read.
 */
namespace Velmetia.WS.ServiceGate.Internal
{
    class SingletonProvider<T> where T : new()
    {
        SingletonProvider() { }
        public static T Instance
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return SingletonCreator.instance;
            }
        }
        class SingletonCreator
        {
            /// <summary>
            /// The empty static constructor keeps the runtime from initializing this nested class
            /// early, so T is built only when Instance is first read.
            /// </summary>
            static SingletonCreator() { }
            internal static readonly T instance = new T();
        }
    }
}
