/*
 * Runs a step-by-step entry flow built from a cloned prefab hierarchy. Create looks up the G00 to
 * G11 roots and wraps several of them in view-page objects. It wires each page so that accepting
 * moves to the next page, while rejecting or submitting calls one of the public Action hooks. It
 * also sorts table banners into two advert slots. SetActivePage is the single switch: it stores
 * the page and sets every root, effect and advert slot from that enum value, then picks random
 * banners. Update ticks the connect-state page whenever the current page is not Hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UI_001 : UIControl
{
    /// <summary>
    /// Each view page wraps one root from _GoRoots: 0 is connect state, 1 to 5 are the term, rule
    /// and input pages, and 6 is Facebook. The player head wraps the Player object instead.
    /// </summary>
    private AppServiceViewPage				_objAppService;
    private PersonalDataTermViewPage		_objPersonalDataTerm;
    private ChamberRuleViewPage				_objChamberRule;
    private InputPersonalDataViewPage		_objInputPersonalData;
    private AskPersonalDataViewPage			_objAskPersonalData;
    private PostFacebookMessageViewPage		_objPostFacebookMessage;
    private PlayerHeadViewPage				_objPlayerHead;
    private ConnectStateViewPage			_objConnectState;

    public InputPersonalDataViewPage Input { get { return _objInputPersonalData; } }
    public PostFacebookMessageViewPage AskPostFacebookMessage { get { return _objPostFacebookMessage; } }

    /// <summary>
    /// Each hook is null-checked before it is called, so leaving any of them unassigned is allowed.
    /// </summary>
    public Action OnRejectAppServices;
    public Action OnRejectPersonalDataTerms;
    public Action OnRejectGameRules;
    public Action OnInputCompleted;
    public Action OnInputSubmit;
    public Action OnSubmitFacebookMessage;
    public Action OnCancelFacebookMessage;

    /// <summary>
    /// Filled in name order, so index n holds Gnn. Index 9 is never toggled itself, only its L
    /// children, and index 11 is only ever switched off in Create.
    /// </summary>
    private GameObject[] _GoRoots = new GameObject[12];

    private GameObject _GoPlayer, _GoAdvertise;
    /// <summary>
    /// Holds L00 to L03 under G09. SetActivePage toggles only the first three.
    /// </summary>
    private GameObject[] _G09 = new GameObject[4];

    /// <summary>
    /// Slot 0 shows banners with Pos 3 and slot 1 shows banners with Pos 4.
    /// </summary>
    private UISprite[] _spriteAdvertise = new UISprite[2];
    private UIScrollBar _scrollBar;

    /// <summary>
    /// These public arrays are filled from outside, and any element may be missing, which
    /// SetActivePage checks through Unity's object-to-bool test before use.
    /// </summary>
    public GameObject[] Effect_Loadings = new GameObject[2];
    public GameObject[] Effect_QueenSelect = new GameObject[2];

    private ActivePageEnum _currentActivePage;

    List<R_Banner> _allBannerList;
    List<R_Banner>[] _bannerLists = new List<R_Banner>[2] { new List<R_Banner>(), new List<R_Banner>() };

    /// <summary>
    /// Holds the banner last shown in each slot for the click handlers to read. It stays null until
    /// ShowRandomAdvertise first fills the slot.
    /// </summary>
    R_Banner[] _currentBannerData = new R_Banner[2];

    /// <summary>
    /// 進入遊戲過場畫面。
    /// </summary>
    public enum ActivePageEnum
    {
        /// <summary>
        /// Hide also switches off the G00 root, the loading effects and every advert.
        /// </summary>
        Hide,
        AppServices,
        PersonalDataTerms,
        ChamberRule,
        InputPersonalData,
        AskPersonalData,
        CreateRoleSuccess,
        QueenRemind,
        WaitEnterChamber,

        EnterChamber,
        EnterChamberFail,
        PostToFB,
        WinReward,
        CloseChamber,
    }

    protected override void Create()
    {
        PrefabControl pfc = transform.GetComponent<PrefabControl>();
        Transform hierarchy = pfc.CloneObject.transform;
        // Each name must exist under the clone, because a failed Find makes the following
        // .gameObject call throw.
        _GoRoots[0] = hierarchy.Find("G00").gameObject;
        _GoRoots[1] = hierarchy.Find("G01").gameObject;
        _GoRoots[2] = hierarchy.Find("G02").gameObject;
        _GoRoots[3] = hierarchy.Find("G03").gameObject;
        _GoRoots[4] = hierarchy.Find("G04").gameObject;
        _GoRoots[5] = hierarchy.Find("G05").gameObject;
        _GoRoots[6] = hierarchy.Find("G06").gameObject;
        _GoRoots[7] = hierarchy.Find("G07").gameObject;
        _GoRoots[8] = hierarchy.Find("G08").gameObject;
        _GoRoots[9] = hierarchy.Find("G09").gameObject;
        _GoRoots[10] = hierarchy.Find("G10").gameObject;
        _GoRoots[11] = hierarchy.Find("G11").gameObject;

        _GoRoots[11].SetActive(false);

        GetObject(_GoRoots[9], "L00", out _G09[0]);
        GetObject(_GoRoots[9], "L01", out _G09[1]);
        GetObject(_GoRoots[9], "L02", out _G09[2]);
        GetObject(_GoRoots[9], "L03", out _G09[3]);
        _GoPlayer = hierarchy.Find("Player").gameObject;
        _GoAdvertise = hierarchy.Find("AD").gameObject;
        GetObject(_GoAdvertise.transform, "AD_01", out _spriteAdvertise[0]);
        GetObject(_GoAdvertise.transform, "AD_02", out _spriteAdvertise[1]);

        // A click opens the URL of the banner last shown in that slot. It does nothing if no
        // banner has been picked yet or the Url is empty.
        UIEventListener.Get(_spriteAdvertise[0].gameObject).onClick = go =>
            {
                if (_currentBannerData[0] != null && !string.IsNullOrEmpty(_currentBannerData[0].Url))
                {
                    Application.OpenURL(_currentBannerData[0].Url);
                }
            };
        UIEventListener.Get(_spriteAdvertise[1].gameObject).onClick = go =>
            {
                if (_currentBannerData[1] != null && !string.IsNullOrEmpty(_currentBannerData[1].Url))
                {
                    Application.OpenURL(_currentBannerData[1].Url);
                }
            };


        // Built over G00. It is only ticked by Update and is shown by SetActivePage for every page
        // except Hide.
        _objConnectState = new ConnectStateViewPage(_GoRoots[0]);

        _objAppService = new AppServiceViewPage(_GoRoots[1]);
        // Rejecting only calls the hook. The page is left as it is, so the hook's owner decides
        // what happens next.
        _objAppService.OnReject = () =>
                {
                    if (OnRejectAppServices != null)
                    {
                        OnRejectAppServices();
                    }
                };
        // On accept, the chain runs AppServices, then PersonalDataTerms, then ChamberRule, then
        // InputPersonalData.
        _objAppService.OnAccept = () =>
                {
                    //新增的版本 至進入遊戲前 一律只顯示個資條款
                    SetActivePage(ActivePageEnum.PersonalDataTerms);
                };

        _objPersonalDataTerm = new PersonalDataTermViewPage(_GoRoots[2]);
        _objPersonalDataTerm.OnReject = () =>
                {
                    if (OnRejectPersonalDataTerms != null)
                    {
                        OnRejectPersonalDataTerms();
                    }
                };
        _objPersonalDataTerm.OnAccept = () =>
                {
                    SetActivePage(ActivePageEnum.ChamberRule);
                };

        _objChamberRule = new ChamberRuleViewPage(_GoRoots[3]);
        _objChamberRule.OnReject = () =>
                {
                    if (OnRejectGameRules != null)
                    {
                        OnRejectGameRules();
                    }
                };
        _objChamberRule.OnAccept = () =>
                {
                    SetActivePage(ActivePageEnum.InputPersonalData);
                };

        _objInputPersonalData = new InputPersonalDataViewPage(_GoRoots[4]);
        // Reviewing the terms from the input page returns to ChamberRule, not to
        // PersonalDataTerms.
        _objInputPersonalData.OnReviewTerms = () =>
                {
                    SetActivePage(ActivePageEnum.ChamberRule);
                };
        _objInputPersonalData.OnInputCompleted = () =>
                {
                    if (OnInputCompleted != null)
                    {
                        OnInputCompleted();
                    }
                };
        _objInputPersonalData.OnSkipInput = () =>
                {
                    // Skipping sends an auto-create-role request and changes no page here. A later
                    // call such as SetActivePage(CreateRoleSuccess) has to move the flow on.
                    PlayerControl.CurrentControl.SendLoginAutoCreateRole();
                };

        _objAskPersonalData = new AskPersonalDataViewPage(_GoRoots[5]);
        // Review goes back to the input page. Submit only calls OnInputSubmit and leaves the page
        // unchanged.
        _objAskPersonalData.OnReview = () =>
                {
                    SetActivePage(ActivePageEnum.InputPersonalData);
                };
        _objAskPersonalData.OnSubmit = () =>
                {
                    if (OnInputSubmit != null)
                    {
                        OnInputSubmit();
                    }
                };

        _objPostFacebookMessage = new PostFacebookMessageViewPage(_GoRoots[6]);
        // Without simulation, cancelling goes to WaitEnterChamber. With simulation, it hides
        // ChamberUI and shows SimulateUI, leaving _currentActivePage as it was.
        _objPostFacebookMessage.OnCancelFacebookMessage = () =>
            {
                // 如为開啟模擬則過渡到SimulateUI
                if (!Login.Instance.IsOpenSimulate)
                {
                    SetActivePage(ActivePageEnum.WaitEnterChamber);
                }
                else
                {
                    UIStation.Class<ChamberUI>().Hide();
                    UIStation.Class<SimulateUI>().Show();
                }
            };
        _objPostFacebookMessage.OnSubmitFacebookMessage = () =>
            {
                if (OnSubmitFacebookMessage != null)
                {
                    // The hook runs before the page switch, so its handler still sees PostToFB as
                    // the current page.
                    OnSubmitFacebookMessage();
                }
                SetActivePage(ActivePageEnum.WaitEnterChamber);
            };

        // 進入房間。
        _objPlayerHead = new PlayerHeadViewPage(_GoPlayer);
        // B01 sits on G10, the QueenRemind page, and moves the flow on to WaitEnterChamber.
        UIEventListener.Get(_GoRoots[10].transform.Find("B01").gameObject).onClick = (GameObject go) =>
            {
                SetActivePage(ActivePageEnum.WaitEnterChamber);
            };

        // LogonAD
        TableData.GetList(out _allBannerList);

        // Keeps only banners whose Platform equals AppSettings.AdvertisePlatform and drops any Pos
        // other than 3 or 4. For example, with platform 2, a banner (platform 2, Pos 3) goes to
        // slot 0, (2, 4) goes to slot 1, and (1, 3) is dropped.
        foreach (var banner in _allBannerList)
        {
            if (AppSettings.AdvertisePlatform == banner.Platform)
            {
                if (banner.Pos == 3)
                {
                    _bannerLists[0].Add(banner);
                }
                else if (banner.Pos == 4)
                {
                    _bannerLists[1].Add(banner);
                }
            }
        }
        // Comes after the banner lists are filled, so the first ShowRandomAdvertise already has
        // data to pick from.
        SetActivePage(ActivePageEnum.AppServices);
    }

    void Update()
    {
        // Polling stops while hidden, because G00 is inactive then.
        if (_currentActivePage != ActivePageEnum.Hide)
            _objConnectState.Update();
    }

    /// <summary>
    /// Every page-dependent object is set on each call, so no state left by the previous page
    /// survives. Calling it again with the same page still re-runs the resets and picks new
    /// banners.
    /// </summary>
    public void SetActivePage(ActivePageEnum aEnum)
    {
        _currentActivePage = aEnum;
        // Connect state and the loading effects show for every page except Hide.
        _GoRoots[0].SetActive(!(aEnum == ActivePageEnum.Hide));
        if (Effect_Loadings[0])
        {
            Effect_Loadings[0].SetActive(!(aEnum == ActivePageEnum.Hide));
        }
        if (Effect_Loadings[1])
        {
            Effect_Loadings[1].SetActive(!(aEnum == ActivePageEnum.Hide));
        }

        _objAppService.SetActive(aEnum == ActivePageEnum.AppServices);
        _objPersonalDataTerm.SetActive(aEnum == ActivePageEnum.PersonalDataTerms);
        _objChamberRule.SetActive(aEnum == ActivePageEnum.ChamberRule);
        // The rule page is reset each time ChamberRule is set, including when coming back from the
        // input page.
        if (_objChamberRule.activeSelf)
        {
            _objChamberRule.ResetPosition();
        }
        //有自動註冊成功的流程。
        _objInputPersonalData.SetActive(aEnum == ActivePageEnum.InputPersonalData ||
                                        aEnum == ActivePageEnum.CreateRoleSuccess);
        if (_objInputPersonalData.activeSelf)
        {
            _objInputPersonalData.SetInputPage(aEnum);
        }

        _objAskPersonalData.SetActive(aEnum == ActivePageEnum.AskPersonalData);
        // G06 is toggled directly here rather than through _objPostFacebookMessage.
        _GoRoots[6].SetActive(aEnum == ActivePageEnum.PostToFB);
        _GoRoots[7].SetActive(aEnum == ActivePageEnum.WinReward);
        _GoRoots[8].SetActive(aEnum == ActivePageEnum.CloseChamber);
        // L00 is shared by waiting and failure, while L01 shows only while waiting and L02 only on
        // failure.
        _G09[0].SetActive(aEnum == ActivePageEnum.WaitEnterChamber || aEnum == ActivePageEnum.EnterChamberFail);
        _G09[1].SetActive(aEnum == ActivePageEnum.WaitEnterChamber);
        _G09[2].SetActive(aEnum == ActivePageEnum.EnterChamberFail);
        _GoRoots[10].SetActive(aEnum == ActivePageEnum.QueenRemind);
        if (Effect_QueenSelect[0])
        {
            Effect_QueenSelect[0].SetActive(aEnum == ActivePageEnum.EnterChamber);
        }
        if (Effect_QueenSelect[1])
        {
            Effect_QueenSelect[1].SetActive(aEnum == ActivePageEnum.EnterChamberFail);
        }
        // The player head shows for QueenRemind and every later page. Its name is re-read on each
        // switch, so PlayerControl.CurrentControl.PlayerData must exist by then.
        _GoPlayer.SetActive(aEnum == ActivePageEnum.QueenRemind ||
                            aEnum == ActivePageEnum.WaitEnterChamber ||
                            aEnum == ActivePageEnum.EnterChamber ||
                            aEnum == ActivePageEnum.EnterChamberFail ||
                            aEnum == ActivePageEnum.PostToFB ||
                            aEnum == ActivePageEnum.WinReward ||
                            aEnum == ActivePageEnum.CloseChamber);
        if (_GoPlayer.activeSelf)
        {
            _objPlayerHead.ShowName = PlayerControl.CurrentControl.PlayerData.Name;
        }

        // The advert root is on for every page except Hide and CreateRoleSuccess.
        _GoAdvertise.SetActive(aEnum == ActivePageEnum.AppServices ||
                                aEnum == ActivePageEnum.PersonalDataTerms ||
                                aEnum == ActivePageEnum.ChamberRule ||
                                aEnum == ActivePageEnum.InputPersonalData ||
                                aEnum == ActivePageEnum.AskPersonalData ||
                                aEnum == ActivePageEnum.QueenRemind ||
                                aEnum == ActivePageEnum.WaitEnterChamber ||
                                aEnum == ActivePageEnum.EnterChamber ||
                                aEnum == ActivePageEnum.EnterChamberFail ||
                                aEnum == ActivePageEnum.PostToFB ||
                                aEnum == ActivePageEnum.WinReward ||
                                aEnum == ActivePageEnum.CloseChamber);

        // Slot 0 uses the same page set as the root and needs platform 0, or a positive platform
        // with at least one slot-0 banner. For example, platform 3 with no Pos-3 banners hides it,
        // and a negative platform always hides it.
        _spriteAdvertise[0].gameObject.SetActive((AppSettings.AdvertisePlatform == 0 || (AppSettings.AdvertisePlatform > 0 && _bannerLists[0].Count > 0)) && (aEnum == ActivePageEnum.AppServices ||
                                aEnum == ActivePageEnum.PersonalDataTerms ||
                                aEnum == ActivePageEnum.ChamberRule ||
                                aEnum == ActivePageEnum.InputPersonalData ||
                                aEnum == ActivePageEnum.AskPersonalData ||
                                aEnum == ActivePageEnum.QueenRemind ||
                                aEnum == ActivePageEnum.WaitEnterChamber ||
                                aEnum == ActivePageEnum.EnterChamber ||
                                aEnum == ActivePageEnum.EnterChamberFail ||
                                aEnum == ActivePageEnum.PostToFB ||
                                aEnum == ActivePageEnum.WinReward ||
                                aEnum == ActivePageEnum.CloseChamber));

        // Slot 1 shows only on the waiting, entering, reward and close pages, under the same
        // platform rule applied to slot 1's list.
        _spriteAdvertise[1].gameObject.SetActive((AppSettings.AdvertisePlatform == 0 || (AppSettings.AdvertisePlatform > 0 && _bannerLists[1].Count > 0)) && (
                                        aEnum == ActivePageEnum.WaitEnterChamber ||
                                        aEnum == ActivePageEnum.EnterChamber ||
                                        aEnum == ActivePageEnum.EnterChamberFail ||
                                        aEnum == ActivePageEnum.WinReward ||
                                        aEnum == ActivePageEnum.CloseChamber));

        // Runs after the visibility settings above, because it reads activeSelf to skip hidden
        // slots.
        ShowRandomAdvertise();
    }

    void ShowRandomAdvertise()
    {
        // If the advert root is hidden, no slot is refreshed and _currentBannerData keeps its old
        // banners.
        if (!_GoAdvertise.activeSelf) return;

        //Logon廣告
        for (int i = 0; i < _spriteAdvertise.Length; i++)
        {
            // An empty slot list leaves that sprite and its click data as they were.
            if (_bannerLists[i].Count <= 0)
                continue;

            if (!_spriteAdvertise[i].gameObject.activeSelf)
                continue;

            // The int overload excludes the upper bound, so with Count 3 the index is 0, 1 or 2.
            // Repeat picks are possible.
            int pickIndex = UnityEngine.Random.Range(0, _bannerLists[i].Count);
            var banner = _bannerLists[i][pickIndex];

            // Loads the image by sprite name, then records the banner so a click opens the
            // matching URL.
            CommonObject<ImageManager>.Object.GetPic(_spriteAdvertise[i], banner.SpriteName);
            _currentBannerData[i] = banner;
        }
    }

    /// <summary>
    /// A coroutine helper that only runs when started with StartCoroutine. It waits the given
    /// seconds of scaled time, then calls the action if it is not null.
    /// </summary>
    public static IEnumerator WaitForAction(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        if (action != null)
        {
            action();
        }
    }
}
