using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Saves and loads [Serializable] object graphs as binary files.
/// </summary>
public static class Serialization
{
    /// <summary>
    /// Returns false with obj left at default when the file is missing, unreadable or not a
    /// valid graph of type T.
    /// </summary>
    public static bool LoadFromBinnary<T>(string path, out T obj)
    {
        obj = default(T);
        if (!File.Exists(path))
        {
            return false;
        }

        try
        {
            using (FileStream stream = File.OpenRead(path))
            {
                obj = (T)new BinaryFormatter().Deserialize(stream);
            }
            return true;
        }
        catch (Exception)
        {
            obj = default(T);
            return false;
        }
    }

    /// <summary>
    /// Creates or overwrites the file; the directory must already exist.
    /// </summary>
    public static void SaveToBinnary<T>(string path, T obj)
    {
        using (FileStream stream = File.Create(path))
        {
            new BinaryFormatter().Serialize(stream, obj);
        }
    }
}
