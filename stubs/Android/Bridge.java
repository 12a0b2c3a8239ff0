// Java side of the stand-in for Unity's JNI bridge: serves AndroidJavaObject & co (stubs/UnityEngine/AndroidJava.cs)
// over tab-separated lines on stdin/stdout; objects are handles into a table. Lines: "cmd\ttarget\tname\targs..." to run,
// "r\tvalue" / "e\terror" to answer, and "c\tproxyId\tmethod\targs..." sent to C# when a proxy is called.
import java.io.*;
import java.lang.invoke.MethodType;
import java.lang.reflect.*;
import java.net.URLDecoder;
import java.net.URLEncoder;
import java.nio.charset.Charset;
import java.util.*;

public class Bridge {
    static final Charset U = Charset.forName("UTF-8");
    static final BufferedReader in = new BufferedReader(new InputStreamReader(System.in, U));
    static final PrintStream out = new PrintStream(new FileOutputStream(FileDescriptor.out), true, U);
    static final List<Object> objs = new ArrayList<>();

    public static void main(String[] args) {
        System.setOut(System.err);
        for (;;) answer();
    }

    // Serves commands until an answer arrives (or stdin closes).
    static Object answer() {
        try {
            for (String l; (l = in.readLine()) != null; ) {
                String[] f = l.split("\t", -1);
                if (f[0].equals("r")) return dec(f[1]);
                if (f[0].equals("e")) throw new RuntimeException((String) dec(f[1]));
                try {
                    out.println("r\t" + enc(run(f)));
                } catch (Throwable t) {
                    out.println("e\t" + enc((t instanceof InvocationTargetException ? t.getCause() : t).toString()));
                }
            }
        } catch (IOException e) {
        }
        System.exit(0);
        return null;
    }

    static Object run(String[] f) throws Exception {
        Object o = dec(f[1]);
        Object[] a = new Object[f.length - 3];
        for (int i = 0; i < a.length; i++) a[i] = dec(f[i + 3]);
        switch (f[0]) {
            case "cls": return Class.forName((String) o);
            case "new": return ((Constructor<?>) find(Class.forName((String) o).getConstructors(), null, a)).newInstance(a);
            case "get": return ((Class<?>) o).getField(f[2]).get(null);
            case "call": return ((Method) find(o.getClass().getMethods(), f[2], a)).invoke(o, a);
            case "proxy":
                Class<?> c = (Class<?>) o;
                return Proxy.newProxyInstance(c.getClassLoader(), new Class<?>[] { c }, (p, m, x) -> {
                    String n = m.getName();
                    if (m.getDeclaringClass() == Object.class)
                        return n.equals("equals") ? p == x[0] : n.equals("hashCode") ? (Object) f[2].hashCode() : "AndroidJavaProxy#" + f[2];
                    StringBuilder s = new StringBuilder("c\t" + f[2] + "\t" + n);
                    for (Object v : x == null ? new Object[0] : x) s.append('\t').append(enc(v));
                    out.println(s);
                    return answer();
                });
            default: return String.valueOf(o);
        }
    }

    static Executable find(Executable[] es, String name, Object[] a) throws NoSuchMethodException {
        for (Executable e : es) {
            Class<?>[] p = e.getParameterTypes();
            boolean ok = (name == null || e.getName().equals(name)) && p.length == a.length;
            for (int i = 0; ok && i < p.length; i++)
                ok = a[i] == null ? !p[i].isPrimitive() : MethodType.methodType(p[i]).wrap().returnType().isInstance(a[i]);
            if (ok) {
                e.trySetAccessible();
                return e;
            }
        }
        throw new NoSuchMethodException(name + Arrays.toString(a));
    }

    static String enc(Object v) {
        if (v == null) return "n";
        if (v instanceof Integer) return "i" + v;
        if (v instanceof Long) return "l" + v;
        if (v instanceof String) return "s" + URLEncoder.encode((String) v, U);
        objs.add(v);
        return "o" + (objs.size() - 1);
    }

    static Object dec(String s) {
        String t = s.substring(1);
        switch (s.charAt(0)) {
            case 'i': return Integer.valueOf(t);
            case 'l': return Long.valueOf(t);
            case 's': return URLDecoder.decode(t, U);
            case 'o': return objs.get(Integer.parseInt(t));
            default: return null;
        }
    }
}
