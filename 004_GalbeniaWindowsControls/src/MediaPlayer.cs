/*
 * Wraps an inner MediaElement in a control. Initialize casts the inner element to MediaElement,
 * subscribes to MediaOpened and loads the current source. Setting Url or UrlKind after
 * initialization reloads that source, and a changed Url first stops playback. A Play call made
 * while a source is still opening is only recorded in a flag, and the MediaOpened handler carries
 * it out. Dispose removes the handler before base disposal.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示播放器
    /// </summary>
    public class MediaPlayer : Control
    {
        public MediaPlayer()
        {
            DefaultStyleKey = typeof(MediaPlayer);
        }

        /// <summary>
        /// Assigned in Initialize, so it is null before then; AutoPlay, DoPlay and Stop check for
        /// that.
        /// </summary>
        private System.Windows.Controls.MediaElement media;

        #region 变量

        private string url;
        private UrlKind urlKind;
        /// <summary>
        /// True from InitMedia until MediaOpened fires; while it is true, Play only records the
        /// request.
        /// </summary>
        private bool isOpening;
        private bool isPlaying;
        /// <summary>
        /// A deferred Play request, consumed once by Media_MediaOpened.
        /// </summary>
        private bool needPlayAfterOpen;
        private bool autoPlay = true;

        /// <summary>
        /// 获取或设置播放地址。
        /// </summary>
        public string Url
        {
            get { return url; }
            set
            {
                // Assigning the same address does nothing: there is no stop and no reload.
                if (url != value)
                {
                    if (isPlaying)
                    {
                        Stop();
                    }

                    url = value;

                    // Before initialization only the field is stored, and Initialize loads it
                    // later through InitMedia.
                    if (IsInitialized)
                    {
                        InitMedia();
                    }
                }
            }
        }

        /// <summary>
        /// 获取或设置播放地址类别。
        /// </summary>
        public UrlKind UrlKind
        {
            get { return urlKind; }
            set
            {
                // Unlike Url, any assignment reloads, even when the value is the same.
                urlKind = value;

                if (IsInitialized)
                {
                    InitMedia();
                }
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值指示加载源媒体元素后MediaElement是否立即开始播放。
        /// </summary>
        public bool AutoPlay
        {
            get { return autoPlay; }
            set
            {
                autoPlay = value;

                if (media != null)
                {
                    media.AutoPlay = AutoPlay;
                }
            }
        }

        #endregion

        #region 基础方法

        protected override void Initialize()
        {
            base.Initialize();
            // The cast throws InvalidCastException if the inner element is not a MediaElement.
            media = (System.Windows.Controls.MediaElement)innerElement;
            media.MediaOpened += new RoutedEventHandler(Media_MediaOpened);
            // The first load uses whatever Url and UrlKind were set before initialization.
            InitMedia();
        }

        protected override void Dispose()
        {
            if (media != null)
            {
                media.MediaOpened -= Media_MediaOpened;
            }

            base.Dispose();
        }
        
        #endregion

        #region 动作

        private void Media_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Opening has finished, so later Play calls run at once.
            isOpening = false;

            if (needPlayAfterOpen)
            {
                needPlayAfterOpen = false;
                DoPlay();
            }
        }

        private void InitMedia()
        {
            // Set before loading, so Play calls made before MediaOpened are deferred.
            isOpening = true;
            media.AutoPlay = AutoPlay;
            Stream stream;
            // When no Uri is returned, the out stream is used as the source instead.
            Uri uri = UIUtils.GetFormResourceUri(this, url, UrlKind, out stream);
            if (uri != null)
            {
                media.Source = uri;
            }
            else
            {
                // 必须自己处理Stream
                using (stream)
                {
                    // The using block disposes the stream as soon as SetSource returns.
                    media.SetSource(stream);
                }
            }
        }

        /// <summary>
        /// While a source is opening, Play sets needPlayAfterOpen for Media_MediaOpened; otherwise
        /// it plays at once.
        /// </summary>
        public void Play()
        {
            if (isOpening)
            {
                needPlayAfterOpen = true;
            }
            else
            {
                DoPlay();
            }
        }

        private void DoPlay()
        {
            if (media != null)
            {
                media.Play();
                // isPlaying tracks only calls made here, and the Url setter reads it to decide
                // whether to stop.
                isPlaying = true;
            }
        }

        public void Stop()
        {
            if (media != null)
            {
                media.Stop();
                // Clearing the flag stops a later Url change from calling Stop again.
                isPlaying = false;
            }
        }

        #endregion
    }
}
