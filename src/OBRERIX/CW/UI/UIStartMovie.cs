/*
 * Plays the startup sequence. ShowWarning shows a warning image and sets type 0 for "zh-cn" and
 * type 1 for any other style. Three seconds later Update fades the warning, WarningEnd starts
 * either the animated logo (type 0) or the logo video, and PlayLogoEnd or Update's polling moves
 * on to the start movie. Update tracks each video with a flag that is raised once the video
 * reports playing and cleared when it stops. When the start movie ends, this layer is hidden, the
 * camera audio plays, the "Look" pref is set and UIStart.MovieIN is called.
 */
using UnityEngine;
using OBRERIX.CW.UI;
using System;
using JsonFx.Json;
using UnityEngine.Video;

namespace OBRERIX.CW.UI
{
    ///<summary>
    ///開始電影介面。
    ///</summary>
    public class UIStartMovie : UILayer
    {
        private Control m_Group;

        private Control m_WarningImage;
        private Control m_GameLogo;

        private VideoPlayer m_LogoMovie;
        private VideoPlayer m_StartMovie;
        private VideoPlayer m_StartMovieCN;

        /// <summary>
        /// 0 for "zh-cn" and 1 otherwise. It selects both the form of the logo and which start
        /// movie plays.
        /// </summary>
        private int m_iType;
        private bool m_bPlayLogo;
        /// <summary>
        /// True while the animated logo is showing, from WarningEnd until the first PlayLogoEnd
        /// call.
        /// </summary>
        private bool m_bPlayLogoCN;
        private bool m_bPlayStartMovie;

        private bool m_bShowWarning;
        /// <summary>
        /// The Time.time at which the warning fade starts, 3 seconds after ShowWarning.
        /// </summary>
        private float m_fWaitEndTime;

        private TweenAlpha m_TweenAlpha;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    {
                        m_Group = sender;
                    }
                    break;
                case "LogoMovie":
                    {
                        m_LogoMovie = sender.GetComponent<VideoPlayer>();
                    }
                    break;
                case "StartMovie":
                    {
                        m_StartMovie = sender.GetComponent<VideoPlayer>();
                    }
                    break;
                case "StartMovieCN":
                    {
                        m_StartMovieCN = sender.GetComponent<VideoPlayer>();
                    }
                    break;
                case "WarningImage":
                    {
                        m_WarningImage = sender;
                        m_WarningImage.OnClick += WarningImageOnClick;
                    }
                    break;
                case "GameLogo":
                    {
                        m_GameLogo = sender;
                        m_TweenAlpha = sender.GetComponent<TweenAlpha>();
                    }
                    break;
            }
        }

        private void Start()
        {

        }
        public void ShowWarning()
        {
            m_WarningImage.GameObject.SetActive(true);
            m_fWaitEndTime = Time.time + 3;
            m_bShowWarning = true;

            if (GameSetting.m_Instance.m_SettingDataNode.m_strWordStyle.Equals("zh-cn"))
            {
                m_iType = 0;
            }
            else
            {
                m_iType = 1;
            }
        }
        public void WarningEnd()
        {
            if (m_iType == 0)
            {
                m_GameLogo.GameObject.SetActive(true);
                m_TweenAlpha.Play(true);
                m_bPlayLogoCN = true;
            }
            else
            {
                m_LogoMovie.gameObject.SetActive(true);
                m_LogoMovie.Play();
            }
        }
        private void WarningImageOnClick(GameObject go)
        {
            // Clicking the warning skips to the menu only while a start movie is playing and
            // "Look" is set, which happens once a start movie has ended.
            if (m_bPlayStartMovie && PlayerPrefs.HasKey("Look"))
            {
                Game.UI.Get<UIStart>().MovieIN();
                Camera.main.GetComponent<AudioSource>().Play();
                m_bPlayStartMovie = false;
                m_Group.GameObject.SetActive(false);
            }
        }

        public void PlayLogoEnd()
        {
            // Called twice. The first call, while the logo shows, plays the tween backwards to
            // fade it out; the second hides the logo and starts the start movie for the current
            // type.
            if (m_bPlayLogoCN)
            {
                m_bPlayLogoCN = false;
                m_TweenAlpha.Play(false);
            }
            else
            {
                m_GameLogo.GameObject.SetActive(false);

                if (m_iType == 0)
                {
                    m_StartMovieCN.Play();
                }
                else
                {
                    m_StartMovie.Play();
                }
            }

        }

        private void Update()
        {
            // The flag is raised only once the player reports playing, so the end check below does
            // not fire in the frames before playback starts.
            if (!m_bPlayLogo)
            {
                if (m_LogoMovie.isPlaying)
                {
                    m_bPlayLogo = true;
                }
            }

            if (m_bPlayLogo)
            {
                // Requiring focus keeps a not-playing state while the window is unfocused from
                // being taken as the end of the video.
                if ((!m_LogoMovie.isPlaying) && Application.isFocused)
                {
                    m_bPlayLogo = false;
                    if (m_iType == 0)
                    {
                        m_StartMovieCN.Play();
                    }
                    else
                    {
                        m_StartMovie.Play();
                    }
                }
            }

            if (!m_bPlayStartMovie)
            {
                if (m_StartMovie.isPlaying)
                {
                    m_bPlayStartMovie = true;
                }
            }

            // Either start movie raises the same flag, and the end check below needs both to have
            // stopped.
            if (!m_bPlayStartMovie)
            {
                if (m_StartMovieCN.isPlaying)
                {
                    m_bPlayStartMovie = true;
                }
            }


            if (m_bPlayStartMovie)
            {
                if ((!m_StartMovie.isPlaying && !m_StartMovieCN.isPlaying) && Application.isFocused)
                {
                    m_bPlayStartMovie = false;
                    Camera.main.GetComponent<AudioSource>().Play();
                    m_Group.GameObject.SetActive(false);
                    // Records in PlayerPrefs that a start movie has been seen, which enables the
                    // click skip on later launches.
                    PlayerPrefs.SetInt("Look", 1);
                    Game.UI.Get<UIStart>().MovieIN();
                }
            }

            if (m_bShowWarning)
            {
                // Runs once, because the flag is cleared when the warning tween starts.
                if (Time.time >= m_fWaitEndTime)
                {
                    m_bShowWarning = false;
                    m_WarningImage.GetComponent<TweenAlpha>().Play(true);
                }
            }
        }
    }
}
