// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no device, so each call is printed and recorded.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Every printed call, for tests; cleared on Engine.Reset.
        public static readonly List<string> Calls = new List<string>();

        readonly string className;
        readonly object[] args;

        static AndroidJavaObject()
        {
            Engine.OnReset += () => Calls.Clear();
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        /// <summary>
        /// Unity reads the Java static field through JNI; this stub only records the read and gives
        /// back a new object named after the field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            Record(className + "." + fieldName);
            return (T)(object)new AndroidJavaObject(fieldName);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(className + "." + methodName + "(" + Describe(args) + ")");
        }

        public override string ToString()
        {
            return args.Length == 0 ? className : className + "(" + Describe(args) + ")";
        }

        static string Describe(object[] args)
        {
            return string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()));
        }

        static void Record(string call)
        {
            Calls.Add(call);
            Engine.Print("android: " + call);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
