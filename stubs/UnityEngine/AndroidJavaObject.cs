// Stand-in for the engine's AndroidJavaClass and AndroidJavaObject: this is not an Android machine,
// so opening a Java class throws, as the engine does off-device.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private const string NotAndroid = "Java classes are only reachable on an Android device.";

        internal AndroidJavaObject()
        {
        }

        public T Get<T>(string fieldName)
        {
            throw new Exception(NotAndroid);
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new Exception(NotAndroid);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new Exception(NotAndroid);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new Exception("Java class " + className + " is only reachable on an Android device.");
        }
    }
}
