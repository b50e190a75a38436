/*
 * Renders one stage entry of a stage-selection list: name, entry fee, fight length, lock state,
 * pass marker and star effects, dimmed when the player cannot pay. The container supplies an
 * R_Stage as _data and calls Refresh. Refresh waits until the shared Stage object has its effect
 * prefabs, then reads the player's level and coins to choose which widgets show. DelegateProcess
 * wires a click on the whole item to the container's first delegate.
 */
using UnityEngine;
using System.Collections;

public class UIStageBallItem : UIContainerItem
{
    UISprite _ballSprite;

    UILabel _stageName;

    UILabel _fightTime;

    UILabel _coin;

    UISprite _coinSprite;

    UILabel _unlockLv;

    UISprite _lockSprite;

    UISprite _unknowSprite;

    GameObject _passSprite;

    Stage _stage;

    GameObject[] _GoStarEffect = new GameObject[2];

    /// <summary>
    /// Tint for balls the player cannot afford; white is used otherwise.
    /// </summary>
    Color _darkBallColor = new Color(140.0f / 255.0f, 150.0f / 255.0f, 160.0f / 255.0f);

    protected override void Awake()
    {
        GetObject(transform, "ball01", out _ballSprite);
        GetObject(transform, "L01", out _stageName);
        GetObject(transform, "L03", out _fightTime);
        GetObject(transform, "L04", out _unlockLv);
        GetObject(transform, "coin", out _coinSprite);
        GetObject(transform, "coin/L00", out _coin);
        GetObject(transform, "icon_lock", out _lockSprite);
        GetObject(transform, "icon_003", out _unknowSprite);
        GetObject(transform, "icon_090", out _passSprite);

        _stage = CommonObject<Stage>.Object;
    }

    public override void DelegateProcess()
    {
        if (_delegates == null || _delegates.Length < 1)
        {
            return;
        }

        UIEventListener.Get(gameObject).onClick = delegate(GameObject obj)
        {
            _delegates[0].DynamicInvoke(obj);
        };
    }

    protected override void Refresh()
    {
        // Star effects are cloned from Stage.GoEffects, so WaitForRefresh retries the refresh each
        // frame until the first prefab exists.
        if (_stage.GoEffects[0] == null)
        {
            StartCoroutine(WaitForRefresh());
            return;
        }

        R_Stage stage = _data as R_Stage;

        if (stage == null)
        {
            return;
        }

        _stageName.text = stage.Name;
        _coin.text = stage.EntryFee.ToString();
        _fightTime.text = string.Format("{0}秒  {1}回合", stage.FightSeconds, stage.FightRounds);
        _unlockLv.text = string.Format("等級{0}解鎖", stage.OpenLv);

        Vector3 pos = _coinSprite.transform.localPosition;
        // Centres the coin icon and amount as a pair: widths 40 and 60 give x = -50. The widths
        // are ints, so 40 and 61 also give -50.
        pos.x = -(_coinSprite.width + _coin.width) / 2;
        _coinSprite.transform.localPosition = pos;

        PlayerData pd = PlayerControl.CurrentControl.PlayerData;

        // A stage is locked while the player's level is below OpenLv. Locked stages show the lock
        // and the unlock level instead of the fee and fight time.
        bool isUnlock = pd.Lv >= stage.OpenLv;

        _lockSprite.gameObject.SetActive(!isUnlock);
        _unlockLv.gameObject.SetActive(!isUnlock);
        _coinSprite.gameObject.SetActive(isUnlock);
        _fightTime.gameObject.SetActive(isUnlock);

        bool isPassStage = _stage.IsPassKeeper(stage);

        _passSprite.SetActive(isPassStage);

        // The two effect objects are cloned only once per item, on the first refresh that finds
        // the stage passed; later refreshes just toggle them.
        if (_GoStarEffect[0] == null &&  isPassStage)
        {
            GameObject goOri = _stage.GoEffects[0];
            _GoStarEffect[0] = Instantiate(goOri) as GameObject;

            _GoStarEffect[0].transform.parent = _ballSprite.transform.parent;
            _GoStarEffect[0].transform.position = _ballSprite.transform.position;
            _GoStarEffect[0].transform.localEulerAngles = goOri.transform.localEulerAngles;
            _GoStarEffect[0].transform.localScale = goOri.transform.localScale;
            _GoStarEffect[0].GetComponent<SetRenderDepth>().renderDepth = 1;

            goOri = _stage.GoEffects[1];
            _GoStarEffect[1] = Instantiate(goOri) as GameObject;

            _GoStarEffect[1].transform.parent = _ballSprite.transform.parent;
            _GoStarEffect[1].transform.position = _ballSprite.transform.position;
            _GoStarEffect[1].transform.localEulerAngles = goOri.transform.localEulerAngles;
            _GoStarEffect[1].transform.localScale = goOri.transform.localScale;
            _GoStarEffect[1].GetComponent<SetRenderDepth>().renderDepth = -190;
        }
        
        if (_GoStarEffect[0] != null)
        {
            _GoStarEffect[0].SetActive(isPassStage);
        }
        if (_GoStarEffect[1] != null)
        {
            _GoStarEffect[1].SetActive(isPassStage);
        }
        // Stage 1 is never dimmed, whatever the coin balance.
        bool isEnough = pd.Coin >= stage.EntryFee || stage.ID == 1;

        _ballSprite.spriteName = stage.PlanetIcon;
        _ballSprite.color = isEnough ? Color.white : _darkBallColor;

    }

    IEnumerator WaitForRefresh()
    {
        while (_stage.GoEffects[0] == null)
        {            
            yield return null;
        }

        Refresh();
    }
}
