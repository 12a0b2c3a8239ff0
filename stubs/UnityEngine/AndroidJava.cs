// Stand-in for Unity's JNI bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, AndroidJavaException): the calls go
// to one shared java child process (stubs/Android/Bridge.java, classes in the output's java/) over stdin/stdout lines.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        static Process java;
        static readonly List<AndroidJavaProxy> proxies = new List<AndroidJavaProxy>();
        internal readonly int handle;

        internal AndroidJavaObject(int handle) { this.handle = handle; }

        public AndroidJavaObject(string className, params object[] args) : this(((AndroidJavaObject)Send("new", className, "", args)).handle) { }

        public void Call(string methodName, params object[] args) { Send("call", this, methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Cast<T>(Send("call", this, methodName, args)); }

        public override string ToString() { return (string)Send("str", this, "", new object[0]); }

        internal static T Cast<T>(object v) { return (T)To(v, typeof(T)); }

        internal static object To(object v, Type t) { return v is IConvertible ? Convert.ChangeType(v, t) : v; }

        // Sends one command and waits for its answer, serving the proxy calls that Java makes in between.
        internal static object Send(string command, object target, string name, object[] args)
        {
            lock (proxies)
            {
                if (java == null)
                {
                    java = Process.Start(new ProcessStartInfo("java") {
                        ArgumentList = { "-cp", Path.Combine(AppContext.BaseDirectory, "java"), "Bridge" },
                        RedirectStandardInput = true, RedirectStandardOutput = true,
                        StandardInputEncoding = new UTF8Encoding(false), StandardOutputEncoding = Encoding.UTF8 });
                    java.StandardInput.AutoFlush = true;
                }
                java.StandardInput.WriteLine(command + "\t" + Enc(target) + "\t" + name + string.Concat(args.Select(a => "\t" + Enc(a))));
                // Java's calls into a proxy are served only while a C# call waits here, whereas
                // Unity takes them on the calling Java thread at any time.
                while (true)
                {
                    string[] f = java.StandardOutput.ReadLine().Split('\t');
                    if (f[0] == "r") return Dec(f[1]);
                    if (f[0] == "e") throw new AndroidJavaException((string)Dec(f[1]));
                    string answer;
                    try { answer = "r\t" + Enc(proxies[int.Parse(f[1])].Invoke(f[2], f.Skip(3).Select(Dec).ToArray())); }
                    catch (Exception e) { answer = "e\t" + Enc(((e as TargetInvocationException)?.InnerException ?? e).ToString()); }
                    java.StandardInput.WriteLine(answer);
                }
            }
        }

        /// <summary>
        /// Only null, int, long, string, Java objects and proxies can be passed here; Unity's
        /// bridge also passes bool, float, double, char, short, byte and arrays.
        /// </summary>
        static string Enc(object v)
        {
            switch (v)
            {
                case null: return "n";
                case int i: return "i" + i;
                case long l: return "l" + l;
                case string s: return "s" + Uri.EscapeDataString(s);
                case AndroidJavaObject o: return "o" + o.handle;
                case AndroidJavaProxy p:
                    if (p.javaObject == null)
                    {
                        proxies.Add(p);
                        p.javaObject = (AndroidJavaObject)Send("proxy", p.javaInterface, (proxies.Count - 1).ToString(), new object[0]);
                    }
                    return "o" + p.javaObject.handle;
                default: throw new ArgumentException("Unsupported JNI argument: " + v.GetType());
            }
        }

        static object Dec(string s)
        {
            string t = s.Substring(1);
            switch (s[0])
            {
                case 'i': return int.Parse(t);
                case 'l': return long.Parse(t);
                case 's': return WebUtility.UrlDecode(t);
                case 'o': return new AndroidJavaObject(int.Parse(t));
                default: return null;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(((AndroidJavaObject)Send("cls", className, "", new object[0])).handle) { }

        public T GetStatic<T>(string fieldName) { return Cast<T>(Send("get", this, fieldName, new object[0])); }
    }

    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;
        internal AndroidJavaObject javaObject;

        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

        // A Java call of the interface: the C# method of that name and arity, arguments converted to its parameter types.
        public virtual object Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new MissingMethodException(GetType().Name, methodName);
            return m.Invoke(this, m.GetParameters().Select((p, i) => AndroidJavaObject.To(args[i], p.ParameterType)).ToArray());
        }
    }
}
