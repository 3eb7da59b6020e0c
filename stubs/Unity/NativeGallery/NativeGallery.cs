// Stand-in (plain) for the NativeGallery plug-in, which can't be had here: the phone's photo
// gallery is the folder Gallery in PLAYER_DATA; a saved image is written there as PNG.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public delegate void MediaSaveCallback(string error);

    /// <summary>
    /// Writes the image into the album's folder under that file name, then calls back (no error).
    /// </summary>
    public static void SaveImageToGallery(Texture2D image, string album, string filename, MediaSaveCallback callback = null)
    {
        var folder = Directory.CreateDirectory(Path.Combine(Application.PlayerData, "Gallery", album)).FullName;
        var path = Path.Combine(folder, filename);
        File.WriteAllBytes(path, image.EncodeToPNG());
        Debug.Log($"[gallery] saved {path} ({image.width}x{image.height})");
        callback?.Invoke(null);
    }
}
