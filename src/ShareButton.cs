/*
 * Opens the native share sheet through the VoxelBusters plugin. It attaches a screenshot and a
 * message built from the championship team name or the best score, followed by a fixed store link.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour
{
	public void ShareChampionshipResult(string text)
	{
		var sheet = new VoxelBusters.NativePlugins.ShareSheet();
		// The passed text follows the team name with no separator added.
		sheet.Text = Championship.playersTeam.teamName + text + "\nhttps://play.google.com/store/apps/details?id=com.example.footballgame";
		sheet.AttachScreenShot();
        
        // The popover is anchored at the last touch position before the sheet is shown.
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(sheet, null);
	}
	
	public void ShareBestScores()
	{
		var sheet = new VoxelBusters.NativePlugins.ShareSheet();
		sheet.Text = "My best scores is " + GameManager.BestScores + "!" + "\nhttps://play.google.com/store/apps/details?id=com.example.footballgame";
		sheet.AttachScreenShot();
		
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		NPBinding.Sharing.ShowView(sheet, null);
	}
}
