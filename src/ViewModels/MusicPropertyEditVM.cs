/*
 * Edits fade-in, fade-out and volume of an audio clip, showing fades in whole seconds and volume
 * as a percent. InitialMusicProperty reads the clip's volumefadein, volumefadeout and volume
 * effects and converts frames at 25 per second. It also sets the slider ranges from the clip
 * length and records the original model. It runs in the constructor and again when a
 * PreviewExtremeToStart message brings clip content. Setters push each change through
 * PropertyEditSave, and SaveProperties converts the values back to frames and a gain string.
 */
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Base;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.PropertyEditModule.Views;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace MovieMaker.PropertyEditModule.ViewModels
{
    public class MusicPropertyEditVM : PropertyEditBase
    {
        #region field
        private bool _isEditing;
        /// <summary>
        /// Fade limits are in seconds, and InitialMusicProperty replaces both maxima with the clip
        /// length.
        /// </summary>
        private int _fadeInMax = 10;
        private int _fadeInMin = 0;
        private int _fadeIn = 0;
        private int _fadeOutMin = 0;
        private int _fadeOutMax = 10;
        private int _fadeOut = 0;
        private int _volume = 100;
        private bool _VolumeEnable = true;

        AudioClipContent _audioClipData;
        #endregion

        #region propertty
        public ICommand ResetCommand { get; private set; }

        public int FadeInMax
        {
            get { return _fadeInMax; }
            set { SetProperty(ref _fadeInMax, value); }
        }

        public int FadeInMin
        {
            get { return _fadeInMin; }
            set { SetProperty(ref _fadeInMin, value); }
        }

        public int FadeIn
        {
            get { return _fadeIn; }
            set
            {
                if (SetProperty(ref _fadeIn, value))
                {
                    // Fade-in and fade-out together may not exceed the maximum. With a maximum of
                    // 10 and fade-out at 5, setting fade-in to 8 sets fade-out to 2. That setter
                    // finds 2 + 8 within range and saves, so this setter returns without saving
                    // twice.
                    if (value + FadeOut > FadeInMax)
                    {
                        FadeOut = FadeInMax - value;
                        return;
                    }
                    PropertyEditSave();
                }
            }
        }

        public int FadeOutMin
        {
            get { return _fadeOutMin; }
            set
            {
                SetProperty(ref _fadeOutMin, value);
            }
        }

        public int FadeOutMax
        {
            get { return _fadeOutMax; }
            set { SetProperty(ref _fadeOutMax, value); }
        }

        public int FadeOut
        {
            get { return _fadeOut; }
            set
            {
                if (SetProperty(ref _fadeOut, value))
                {
                    // Same rule from the other side, capped by FadeOutMax, which
                    // InitialMusicProperty sets equal to FadeInMax.
                    if (value + FadeIn > FadeOutMax)
                    {
                        FadeIn = FadeOutMax - value;
                        return;
                    }
                    PropertyEditSave();
                }
            }
        }

        public int Volume
        {
            get { return _volume; }
            set
            {
                if (SetProperty(ref _volume, value))
                {
                    // VolumeEnable is written through its field, so its setter does not run and
                    // set Volume again. A volume of 0 turns the toggle off, and any other value
                    // turns it on.
                    SetProperty(ref _VolumeEnable, value != 0, nameof(VolumeEnable));
                    PropertyEditSave();
                }
            }
        }
        public bool VolumeEnable
        {
            get { return _VolumeEnable; }
            set
            {
                if (SetProperty(ref _VolumeEnable, value))
                {
                    // Turning the toggle on restores 100 only if the volume was 0 and otherwise
                    // keeps it; turning it off sets 0. The Volume setter then saves.
                    Volume = value ? (Volume == 0 ? 100 : Volume) : 0;
                }
            }
        }
        #endregion

        #region fun
        internal MusicPropertyEditVM(ITimeLineItem timeLineItem, ILog logger) : base(timeLineItem, logger)
        {
            WriterLog("Music Edit begin initializing");
            ResetCommand = new CommandBase(DoReset, CanReset);
            InitialMusicProperty(timeLineItem.ContentData as AudioClipContent);
            Messenger.Default.Register<AudioClipContent>(this, MovieMaker.UICommon.EnumType.TimeLineTokenType.PreviewExtremeToStart, param =>
             {
                 InitialMusicProperty(param);
             });
            WriterLog("Music Edit end initialized");
        }
        public bool CanReset(object param)
        {
            return FadeIn != 0 || FadeOut != 0 || Volume != 100;
        }
        /// <summary>
        /// Fields are set with their names so the setters' clamping and saves do not run for each
        /// value; one PropertyEditSave follows.
        /// </summary>
        public void DoReset(object param)
        {
            SetProperty(ref _fadeIn, 0, "FadeIn");
            SetProperty(ref _volume, 100, "Volume");
            SetProperty(ref _VolumeEnable, true, nameof(VolumeEnable));
            SetProperty(ref _fadeOut, 0, "FadeOut");
            PropertyEditSave();
        }

        private void InitialMusicProperty(AudioClipContent audioClipContent)
        {
            _audioClipData = audioClipContent;
            // Clip length in whole seconds at 25 frames per second, counting both ends: In 0 and
            // Out 249 give 250 frames, so 10.
            _fadeOutMax = _fadeInMax = (int)Math.Floor((double.Parse(_audioClipData.ClipData.Out) - double.Parse(_audioClipData.ClipData.In) + 1) / 25);
            OnPropertyChanged(nameof(FadeInMax));
            OnPropertyChanged(nameof(FadeOutMax));

            var fadeIn = _audioClipData.Effects.FirstOrDefault(a => a.Title.Equals("volumefadein", StringComparison.OrdinalIgnoreCase));
            int fadeInFrame = 0;
            int fadeOutFrame = 0;
            if (fadeIn != null)
            {
                // Fade length in frames, counting both ends; 60 frames later floor to 2 seconds. A
                // missing effect leaves 0.
                fadeInFrame = int.Parse(fadeIn.Out) - int.Parse(fadeIn.In) + 1;
            }
            SetProperty(ref _fadeIn, (int)Math.Floor(fadeInFrame / 25d), "FadeIn");
           
           var fadeOut =  _audioClipData.Effects.FirstOrDefault(a => a.Title.Equals("volumefadeout", StringComparison.OrdinalIgnoreCase));
            if (fadeOut != null)
            {
                fadeOutFrame = int.Parse(fadeOut.Out) - int.Parse(fadeOut.In) + 1;
            }
            SetProperty(ref _fadeOut, (int)Math.Floor(fadeOutFrame / 25d), nameof(FadeOut));
            
            var volume = _audioClipData.Effects.FirstOrDefault(a => a.Title.Equals("volume", StringComparison.OrdinalIgnoreCase));
            // Without a volume effect the gain is 1, which shows as 100.
            string gain = "1";
            if (volume != null)
            {
                gain = volume.Property["gain"].ToString();
            }
            // The gain is written with a dot. The cast cuts off the fraction, so a gain of 0.555
            // shows as 55; decimal keeps 0.29 at 29.
            SetProperty(ref _volume, (int)(decimal.Parse(gain, CultureInfo.InvariantCulture) * 100), nameof(Volume));
            SetProperty(ref _VolumeEnable, Volume != 0, nameof(VolumeEnable));

            // Keeps the frame counts and the gain text as read, so the original keeps full
            // precision even when the shown seconds were rounded down.
            OriginalEditPropertiesModel = new AudioEditPropertiesModel(fadeInFrame, fadeOutFrame, gain);
        }

        public override string Title => "Music Property";

        public override object EditContainer => new MusicPropertyEditView() { DataContext = this };

        public override bool IsEditing => _isEditing;
        #endregion

        internal override void SaveProperties()
        {
            // Seconds go back to frames at 25 per second, and volume becomes a factor such as
            // "0.5", with a dot whatever the culture. A fade that was not a whole number of seconds
            // comes back shorter.
            NewEditPropertiesModel = new AudioEditPropertiesModel((int)(FadeIn * 25), (int)(FadeOut * 25), (Volume / 100d).ToString(CultureInfo.InvariantCulture))
            {
                TimeLineItem = LineItem
            };
            base.SaveProperties();
        }
        /// <summary>
        /// Unregisters the clip message so that a replaced editor stops reloading.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Messenger.Default.Unregister<AudioClipContent>(this);

            base.Dispose(disposing);
        }
    }
}
