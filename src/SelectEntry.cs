/*
 * Opens the entry selector and handles entry into the classroom. Both entry methods send the
 * classroom entry point through the current player control and show the outside UI.
 */
using UnityEngine;

public class SelectEntry
{
	public SelectEntry()
	{
	}

    #region 進入遊戲
    public void Open()
    {
        UIStation.Class<SelectEntryUI>().Show();
    }

    #endregion
	

    public void EnterClassroom()
	{
		PlayerControl.CurrentControl.Send_SelectEntryPoint(PlayerEntryType.Classroom);
		UIStation.Class<OutSideUI>().Show();

	    var fightGuide = CommonObject<FightGuide>.Object;

        // An unfinished guide is checked again once. If it is still unfinished, the guide takes
        // over and the main menu and title stay hidden.
        if (!fightGuide.IsDoneGuide)
        {
            fightGuide.CheckGuide();
            if (!fightGuide.IsDoneGuide)
            {
                fightGuide.DoGuideOrContinue(null);
                return;
            }
        }

        UIStation.Class<MainMenuUI>().Show();
        UIStation.Class<MainTitleUI>().Show();
	}

	/// <summary>
	/// Shows the menus directly and never consults the fight guide.
	/// </summary>
	public void EnterClassroomForGuide()
	{
		PlayerControl.CurrentControl.Send_SelectEntryPoint(PlayerEntryType.Classroom);
		UIStation.Class<OutSideUI>().Show();
		UIStation.Class<MainMenuUI>().Show();
		UIStation.Class<MainTitleUI>().Show();
	}
}
