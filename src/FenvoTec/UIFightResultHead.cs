/*
 * Fills one player's header on the fight-result screen: head icon, name, title with its icon,
 * score and a taunt bubble. The constructor finds each widget by child path, and an optional
 * "BOD_palyer" child opens the Provoke view when clicked. Callers then push values through the
 * Update methods in any order, each writing only its own widgets. Head pictures and titles come
 * from table rows looked up by id, and the taunt bubble hides itself five seconds after being
 * shown.
 */
using UnityEngine;
using System.Collections;

namespace FenvoTec
{
    public class UIFightResultHead : ViewPageBase
    {
        private UISprite _showIcon;

        private UILabel _showName;

        private UILabel _showTitle;

        private UISprite _showTitleIcon;

        private UILabel _showScore;

        /// <summary>
        /// Label inside the taunt bubble; its parent object is what gets shown and hidden, and the
        /// label's component also runs the hide timer.
        /// </summary>
        private UILabel _showProvoke;
        private GameObject _GoSelectProvokeEvent;// 點選挑釁

        public UIFightResultHead(GameObject view) : base(view)
        {
            UIControl.GetObject(transform, "player", out _showIcon);
            UIControl.GetObject(transform, "name", out _showName);
            UIControl.GetObject(transform, "title", out _showTitle);
            UIControl.GetObject(transform, "title_icon", out _showTitleIcon);
            UIControl.GetObject(transform, "score", out _showScore);
            UIControl.GetObject(transform, "icon_talk/L_talk", out _showProvoke);

          // 點選挑釁
            Transform _tPlayer = transform.Find("BOD_palyer");
            // The click target is optional; a view without this child gets no taunt handler.
            if (_tPlayer)
            {
                _GoSelectProvokeEvent = _tPlayer.gameObject;
                UIEventListener.Get(_GoSelectProvokeEvent).onClick = delegate(GameObject o)
                {
                    CommonObject<Provoke>.Object.Show();
                };
            }
        }

        public void UpdateHeadSprite(string fbUserID, string bossPic, ushort levelPicID)
        {
            // A zero levelPicID means no level picture. The icon then uses the account picture, or
            // bossPic when the id is empty or "0". Any other value loads the PicName of that
            // R_HeadIcon row.
            if (levelPicID == 0)
            {
                if (string.IsNullOrEmpty(fbUserID) || fbUserID.Equals("0"))
                {
                    _showIcon.spriteName = bossPic;
                }
                else
                {
                    CommonObject<ImageManager>.Object.GetFBPic(_showIcon, fbUserID);
                }
            }
            else
            {
                R_HeadIcon data = TableData.GetData<R_HeadIcon>(levelPicID);
                string spriteName = data.PicName;
                CommonObject<ImageManager>.Object.GetPic(_showIcon, spriteName);
            }
        }

        public void UpdateTitle(ushort titleID)
        {
            R_TitleName titleData = TableData.GetData<R_TitleName>(titleID);
            // An id missing from the table clears the text and hides the icon, so no earlier title
            // stays on screen.
            if (titleData == null)
            {
                _showTitle.text = string.Empty;
                _showTitleIcon.gameObject.SetActive(false);
            }
            else
            {
                _showTitle.text = titleData.TitleName;
                _showTitleIcon.gameObject.SetActive(true);
                _showTitleIcon.spriteName = titleData.PicName;
            }
        }

        /// <summary>
        /// Keeper heads show only the fixed "CGlogo_1" icon, with no title text.
        /// </summary>
        public void UpdateKeeperTitle()
        {
            _showTitle.text = string.Empty;
            _showTitleIcon.gameObject.SetActive(true);
            _showTitleIcon.spriteName = "CGlogo_1";
        }

        public void UpdateName(string name)
        {
            _showName.text = name;
        }

        public void UpdateScore(uint score)
        {
            _showScore.text = score.ToString();
        }

        public void UpdateProvoke(ushort provokeID)
        {
            // Resets the bubble first, so an id missing from the table leaves it hidden and empty.
            CloseProvoke();
            R_ProvokeTalk provokeData;
            if (TableData.GetData(provokeID, out provokeData))
            {
                _showProvoke.transform.parent.gameObject.SetActive(true);
                _showProvoke.text = provokeData.Text;
                // Hides the bubble again after five seconds, through the coroutine overload of
                // CloseProvoke below.
                _showProvoke.StartCoroutine(CloseProvoke(5.0f));
            }
        }

        void CloseProvoke()
        {
            _showProvoke.transform.parent.gameObject.SetActive(false);
            _showProvoke.text = string.Empty;
        }

        IEnumerator CloseProvoke(float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            CloseProvoke();
        }
    }
}
