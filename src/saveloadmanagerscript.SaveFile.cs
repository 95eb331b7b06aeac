using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public partial class saveloadmanagerscript
{
    /// <summary>
    /// The save holds loops (an item's transform and scripts point back at the item) and shared
    /// records that Load matches by identity, so it is written with BinaryFormatter, which keeps both.
    /// Writes the live state to path and records slot as the one Continue opens. isSaving holds the
    /// road generator while preSave reads the roads list.
    /// </summary>
    public void Save(string path, int slot)
    {
        mainscript.isSaving = true;
        try
        {
            preSave();
            using (FileStream w = File.Create(path))
            {
                lock (itemsLock)
                {
                    new BinaryFormatter().Serialize(w, save);
                }
            }
        }
        finally
        {
            mainscript.isSaving = false;
        }
        mainscript.ContinueIntSet(slot);
    }
    /// <summary>
    /// Returns null when the file cannot be read, which the slot list shows as an empty slot.
    /// </summary>
    public static mainsaveclass ReadSave(string path)
    {
        try
        {
            using (FileStream r = File.OpenRead(path))
            {
                return (mainsaveclass)new BinaryFormatter().Deserialize(r);
            }
        }
        catch
        {
            return null;
        }
    }
}
