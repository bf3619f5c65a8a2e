// Stands in for the Java types of .NET for Android (Mono.Android) that the app uses: Java.Lang.Object,
// the base of the bound Android objects, and Java.IO.File over the device's file system.
namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) => AbsolutePath = System.IO.Path.GetFullPath(pathname);

        public string AbsolutePath { get; }

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
    }
}
