// Stand-in for Unity's small types the scripts use: colours, textures (PNG by StbImageSharp and
// StbImageWriteSharp), Screen, Application, Debug, PlayerPrefs (a JSON file), JsonUtility (by
// Newtonsoft.Json) and the yield instructions. Written for these scripts, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    /// <summary>Missing art: a blank placeholder with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
        /// <summary>RGBA bytes, top row first.</summary>
        internal byte[] pixels;

        public int width { get; protected set; }
        public int height { get; protected set; }

        protected void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new byte[w * h * 4];
        }

        protected bool Decode(byte[] data)
        {
            try
            {
                StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                pixels = image.Data;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mip-chain arguments are ignored in this stub: every texture holds four
        /// bytes per pixel, while Unity stores the format it is given (three bytes per pixel for
        /// RGB24) and can build mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        public bool LoadImage(byte[] data)
        {
            return Decode(data);
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        /// <summary>Copies from RenderTexture.active; with none there is no renderer here, and the texture stays blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            // With no active RenderTexture this stub copies nothing, while Unity reads from the
            // screen's back buffer in that case.
            if (from == null || from.pixels == null)
            {
                return;
            }
            int w = Math.Min((int)source.width, Math.Min(from.width - (int)source.x, width - destX));
            for (int row = 0; row < (int)source.height && row + destY < height && row + (int)source.y < from.height; row++)
            {
                Array.Copy(from.pixels, ((row + (int)source.y) * from.width + (int)source.x) * 4, pixels, ((row + destY) * width + destX) * 4, Math.Max(0, w) * 4);
            }
        }

        /// <summary>
        /// Empty here, as there is no GPU; in Unity, Apply uploads the texture's pixel changes to
        /// the graphics card.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            Resize(width, height);
        }

        /// <summary>Host side: the camera's picture, a PNG, becomes what this texture holds.</summary>
        public bool Capture(byte[] png)
        {
            return Decode(png);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 in this stub, while Unity reports the actual size of the window or
        /// display.
        /// </summary>
        public static int width
        {
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }
    }

    public static class Application
    {
        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-standin-cache")).FullName; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    /// <summary>Kept in a JSON file, written on each change, so that a second start finds them.</summary>
    public static class PlayerPrefs
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "playerprefs.json");
        static Dictionary<string, object> data;

        public static string FilePath
        {
            get { return path; }
            set
            {
                path = value;
                data = null;
            }
        }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                {
                    data = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
                }
                return data;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Data.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        static void Set(string key, object value)
        {
            Data[key] = value;
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonConvert.SerializeObject(data));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Newtonsoft.Json also writes public properties and dictionaries, which Unity's
        /// JsonUtility skips, as it serializes only the fields Unity itself would serialize.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Task task;

        public bool isDone
        {
            get { return task == null || task.IsCompleted; }
        }
    }

    /// <summary>A coroutine waits on it while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only so that the scripts' using compiles; they load no scene.</summary>
    public static class SceneManager
    {
    }
}
