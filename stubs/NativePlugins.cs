// Stand-in for the native share plug-in (VoxelBusters.NativePlugins and its NPBinding entry point).
// There is no share sheet here: the sheet asked for is recorded and printed (text, whether a
// screenshot was attached).
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED, COMPLETED }

    public delegate void SharingCompletion(eShareResult result);

    public class ShareSheet
    {
        public string Text;
        public Texture2D Image;

        public void AttachScreenShot() { Image = new Texture2D(Screen.width, Screen.height); }
    }

    public class Sharing
    {
        /// <summary>The last sheet shown.</summary>
        public ShareSheet lastSheet;

        public void ShowView(ShareSheet sheet, SharingCompletion onCompletion)
        {
            lastSheet = sheet;
            Debug.Log("[share] " + sheet.Text.Replace("\n", " | ") +
                (sheet.Image != null ? " | screenshot " + sheet.Image.width + "x" + sheet.Image.height : ""));
        }
    }

    public class NativeUI
    {
        public void SetPopoverPointAtLastTouchPosition() { }
    }
}

public static class NPBinding
{
    public static readonly VoxelBusters.NativePlugins.Sharing Sharing = new VoxelBusters.NativePlugins.Sharing();
    public static readonly VoxelBusters.NativePlugins.NativeUI UI = new VoxelBusters.NativePlugins.NativeUI();
}
