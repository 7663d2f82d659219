// Stand-in for the NativeShare plugin: the phone's share sheet, which can't be had here. Share()
// prints the file it was given and answers that the sharing is not known.
using System.Collections.Generic;
using System.IO;
using NativeShareNamespace;

namespace NativeShareNamespace
{
    public enum ShareResult
    {
        Unknown,
        Shared,
        NotShared
    }

    public delegate void ShareResultCallback(ShareResult result, string shareTarget);
}

public class NativeShare
{
    readonly List<string> files = new List<string>();
    ShareResultCallback callback;

    public NativeShare AddFile(string filePath)
    {
        files.Add(filePath);
        return this;
    }

    public NativeShare SetCallback(ShareResultCallback callback)
    {
        this.callback = callback;
        return this;
    }

    public void Share()
    {
        foreach (string file in files)
        {
            System.Console.WriteLine("Share sheet: " + file + " (" + new FileInfo(file).Length + " bytes)");
        }
        if (callback != null)
        {
            callback(ShareResult.Unknown, null);
        }
    }
}
