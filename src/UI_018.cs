/*
 * Shows the entry selector with two banners, each loaded by a fixed sprite name. The left banner
 * opens the chamber ticket UI when the advertise platform is non-negative, and otherwise goes
 * straight to the live chamber or quiz. In both cases it hides the selector and starts the marquee
 * coroutine. The right banner enters the classroom through SelectEntry unless live mode is open.
 */
using UnityEngine;
using TableEnum;
using System.Collections.Generic;

public class UI_018 : UIControl
{
	const string LEFT_BANNER_NAME = "ENTRY-L";
	const string RIGHT_BANNER_NAME = "ENTRY-R";



	private SelectEntry _selectEntry;
	private FightGuide _fightGuide;


    UISprite[] _BannerSprites = new UISprite[2];

	protected override void Create()
	{
		// Both come from CommonObject rather than being created here.
		_selectEntry = CommonObject<SelectEntry>.Object;
		_fightGuide = CommonObject<FightGuide>.Object;

		PrefabControl pc = GetComponent<PrefabControl>();
		Transform obj = pc.CloneObject.transform;

        GetObject<UISprite>(obj, "AD/AD_01", out _BannerSprites[0]);
        GetObject<UISprite>(obj, "AD/AD_02", out _BannerSprites[1]);
        ImageManager im = CommonObject<ImageManager>.Object;
		im.GetPic(_BannerSprites[0], LEFT_BANNER_NAME);
		im.GetPic(_BannerSprites[1], RIGHT_BANNER_NAME);

		UIEventListener.Get(_BannerSprites[0].gameObject).onClick = delegate(GameObject obj2)
																	{
                                                                        List<R_Banner> list;
                                                                        TableData.GetList(out list);

                                                                        // Uses the same negative-platform test that other
                                                                        // screens use to turn advertising off.
                                                                        if(AppSettings.AdvertisePlatform>=0)
                                                                        {
                                                                            UIStation.Class<ChamberTicketUI>().Show();
                                                                        }
                                                                        else
                                                                        {
                                                                            PlayerControl.CurrentControl.GotoLiveChamberOrKnowledgeQuiz();
                                                                        }
                                                                        UIStation.Class<SelectEntryUI>().Hide();                                                                        
                                                                        // The coroutine is started on CommonUI's behaviour,
                                                                        // not on this one, so it depends on that object
                                                                        // rather than on the selector.
                                                                        UIStation.Class<CommonUI>().StartCoroutine(Marquee.TurnMessage());
																	};
		UIEventListener.Get(_BannerSprites[1].gameObject).onClick = delegate(GameObject obj2)
																	{
																		// In live mode a message prompt appears and the
																		// selector stays open.
																		if (Login.Instance.IsOpenLive)
																		{
																			string body =
																					"女王移駕到台視了，女王的教室暫時關閉中~\n快轉到台視準備收看《萬萬沒想到-女王的密室第貳彈》吧！";
																			PromptDialog.Instance.ShowMessageAsk(body);
																			return;
																		}

																		// The selector is hidden before EnterClassroom shows
																		// the outside UI and then either the menus or the
																		// fight guide.
																		UIStation.Class<SelectEntryUI>().Hide();
																		_selectEntry.EnterClassroom();
																	};

		// Checks Exist first, so the hide only applies when an outside UI is already present.
		if (UIStation.Exist<OutSideUI>())
			UIStation.Class<OutSideUI>().Hide();
	}
}
