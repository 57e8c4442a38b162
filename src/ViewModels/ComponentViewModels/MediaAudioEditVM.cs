/*
 * Edits the audio of one clip as whole-second fade-in and fade-out lengths and a volume
 * percentage, converting from and to the clip's frame counts at 25 frames per second and its gain
 * string. Loading finds the volume fade-in, fade-out and volume effects by title, sets backing
 * fields directly so no save is raised, and records the raw values as the original model. The fade
 * setters keep fade-in plus fade-out within the clip length by shrinking the other fade, and the
 * volume and its enable flag keep each other in step. Each change runs the owner's callback, and
 * SaveProperties builds the new model from the current values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using MovieMaker.Models.Base;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models;
using MovieMaker.Models.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using MovieMaker.UICommon.EnumType;
using MovieMaker.PropertyEditModule.Views.ComponentViews;

namespace MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels
{
    public class MediaAudioEditVM : PropertyEditBase
    {
        /// <summary>
        /// Determine the modified property type
        /// </summary>
        private bool _isEditing;
        public ICommand ResetCommand { get; private set; }

        /// <summary>
        /// Maximum of FadeIn
        /// </summary>
        private int _fadeInMax = 10;

        /// <summary>
        /// Maximum of FadeIn
        /// </summary>
        public int FadeInMax
        {
            get { return _fadeInMax; }
            set { SetProperty(ref _fadeInMax, value); }
        }

        /// <summary>
        /// Minimum of FadeIn
        /// </summary>
        private int _fadeInMin;
        /// <summary>
        /// Minimum of FadeIn
        /// </summary>
        public int FadeInMin
        {
            get { return _fadeInMin; }
            set { SetProperty(ref _fadeInMin, value); }
        }
        /// <summary>
        /// FadeIn	
        /// </summary>
        private int _fadeIn;

        /// <summary>
        /// FadeIn	
        /// </summary>
        public int FadeIn
        {
            get { return _fadeIn; }
            set
            {
                if (SetProperty(ref _fadeIn, value))
                {
                    // When the pair would exceed the clip length, FadeOut is cut to fit through
                    // its setter, which then saves; otherwise this setter saves. For example, with
                    // a maximum of 8 and FadeOut 5, setting FadeIn to 6 sets FadeOut to 2, and 6 +
                    // 2 is not over 8, so one save runs.
                    if (value + FadeOut > FadeInMax)
                    {
                        FadeOut = FadeInMax - value;
                    }
                    else
                    {
                        PropertyEditSave();
                    }
                }
            }
        }

        /// <summary>
        /// Minimum of FadeOut
        /// </summary>
        private int _fadeOutMin;
        /// <summary>
        /// Minimum of FadeOut
        /// </summary>
        public int FadeOutMin
        {
            get { return _fadeOutMin; }
            set { SetProperty(ref _fadeOutMin, value); }
        }

        /// <summary>
        /// Maximum of FadeOut
        /// </summary>
        private int _fadeOutMax = 10;
        /// <summary>
        /// Maximum of FadeOut
        /// </summary>
        public int FadeOutMax
        {
            get { return _fadeOutMax; }
            set { SetProperty(ref _fadeOutMax, value); }
        }

        /// <summary>
        /// FadeOut
        /// </summary>
        private int _fadeOut;
        /// <summary>
        /// FadeOut
        /// </summary>
        public int FadeOut
        {
            get { return _fadeOut; }
            set
            {
                if (SetProperty(ref _fadeOut, value))
                {
                    // Mirror of the FadeIn rule: an oversized pair shortens FadeIn, whose setter
                    // then saves.
                    if (value + FadeIn > FadeOutMax)
                    {
                        FadeIn = FadeOutMax - value;
                    }
                    else
                    {
                        PropertyEditSave();
                    }
                }
            }
        }

        /// <summary>
        /// Volume
        /// </summary>
        private int _volume = 100;

        /// <summary>
        /// Ori Clip add content
        /// </summary>
        private AddClipContent _addClipContent;

        /// <summary>
        /// Volume
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            set
            {
                if (SetProperty(ref _volume, value))
                {
                    // The enable flag is set through its field, so its setter does not run and
                    // change Volume again; a volume of 0 means disabled.
                    SetProperty(ref _VolumeEnable, value != 0, nameof(VolumeEnable));
                    PropertyEditSave();
                }
            }
        }

        /// <summary>
        /// VolumeEnable
        /// </summary>
        private bool _VolumeEnable = true;

        /// <summary>
        /// VolumeEnable
        /// </summary>
        public bool VolumeEnable
        {
            get { return _VolumeEnable; }
            set
            {
                if (SetProperty(ref _VolumeEnable, value))
                {
                    // Enabling restores 100 when the volume is 0 and keeps any other volume;
                    // disabling sets 0. The change goes through the Volume setter, which does the
                    // save.
                    Volume = value ? Volume == 0 ? 100 : Volume : 0;
                }
            }
        }

        /// <summary>
        /// Callback from the owning editor; the call is skipped when it is null.
        /// </summary>
        private Action _propertyEditSaveAction;

        internal MediaAudioEditVM(ITimeLineItem timeLineItem, Action propertyEditSave,LogFactory.ITF.ILog logger) : base(timeLineItem, logger)
        {
            WriterLog("MediaAudio Edit begin initializing");
            _propertyEditSaveAction = propertyEditSave;
            ResetCommand = new CommandBase(DoReset, CanReset);
            InitialMusicProperty(timeLineItem.ContentData as AddClipContent);
            // Each UpToMusic message reloads all values from the sent clip content.
            Messenger.Default.Register<AddClipContent>(this, TimeLineTokenType.UpToMusic, t =>
               {
                   InitialMusicProperty(t);
               });
            WriterLog("MediaAudio Edit end initialized");
        }
        public bool CanReset(object param)
        {
            // Offered whenever any value differs from the defaults of no fades and volume 100.
            return (FadeIn != 0 || FadeOut != 0 || Volume != 100);
        }
        public void DoReset(object param)
        {
            // Fields are set directly, so the fade setters' fitting is skipped and only the single
            // save at the end runs.
            SetProperty(ref _fadeIn, 0, nameof(FadeIn));
            SetProperty(ref _volume, 100, nameof(Volume));
            SetProperty(ref _VolumeEnable, true, nameof(VolumeEnable));
            SetProperty(ref _fadeOut, 0, nameof(FadeOut));
            PropertyEditSave();
        }
        private void InitialMusicProperty(AddClipContent addClipContent)
        {
            _addClipContent = addClipContent;

            //Initialize the FadeIn
            var fadeIn = _addClipContent.EffectIds.FirstOrDefault(a => a.Title.Equals("volumefadein", StringComparison.OrdinalIgnoreCase));
            int fadeInTime = 0;
            int fadeOutTime = 0;
            var volumeValue = "1";

            if (fadeIn != null)
            {
                // Fade length in frames is the inclusive span Out - In + 1, floored to whole
                // seconds below, so In 0 and Out 59 give 60 frames and 2 seconds.
                fadeInTime = int.Parse(fadeIn.Out) - int.Parse(fadeIn.In) + 1;
            }
            SetProperty(ref _fadeIn, ((int)Math.Floor(fadeInTime / 25d)), nameof(FadeIn));

            //Initialize the FadeOut
            var fadeOut = _addClipContent.EffectIds.FirstOrDefault(a => a.Title.Equals("volumefadeout", StringComparison.OrdinalIgnoreCase));
            if (fadeOut != null)
            {
                fadeOutTime = int.Parse(fadeOut.Out) - int.Parse(fadeOut.In) + 1;
            }
            SetProperty(ref _fadeOut, (int)Math.Floor(fadeOutTime / 25d), nameof(FadeOut));

            // Voice clips load muted and disabled with a gain of "0", whatever volume effect they
            // carry.
            if (addClipContent.Type == ClipType.voice.ToString())
            {
                SetProperty(ref _volume, 0, nameof(Volume));
                SetProperty(ref _VolumeEnable, false, nameof(VolumeEnable));
                volumeValue = "0";
            }
            else
            {
                var volume = _addClipContent.EffectIds.FirstOrDefault(a => a.Title.Equals("volume", StringComparison.OrdinalIgnoreCase));
                if (volume != null)
                {
                    volumeValue = volume.Property["gain"].ToString();
                }
                // Gain is a factor written with a dot. For example, a gain of "0.5" becomes volume
                // 50, and a missing volume effect defaults to "1", which is 100. Decimal, so that
                // "0.29" gives 29 and not 28.
                SetProperty(ref _volume, (int)(decimal.Parse(volumeValue, CultureInfo.InvariantCulture) * 100), nameof(Volume));
                SetProperty(ref _VolumeEnable, Volume != 0, nameof(VolumeEnable));
            }
            // Both maxima are the clip's whole seconds, so In 0 and Out 249 give 250 frames and
            // 10; setting them equal gives both fade setters the same limit.
            SetProperty(ref _fadeOutMax, (int)Math.Floor(((double.Parse(_addClipContent.Out) - double.Parse(_addClipContent.In) + 1)) / 25d), nameof(FadeOutMax));
            SetProperty(ref _fadeInMax, (int)Math.Floor(((double.Parse(_addClipContent.Out) - double.Parse(_addClipContent.In) + 1)) / 25d), nameof(FadeInMax));


            // The original model keeps the raw frame counts and gain string, not the floored
            // seconds, so a 60-frame fade stays 60 although the editor shows 2.
            OriginalEditPropertiesModel = new AudioEditPropertiesModel(fadeInTime, fadeOutTime, volumeValue);
        }

        public override string Title => "Audio";

        /// <summary>
        /// A new view bound to this editor is created on each read.
        /// </summary>
        public override object EditContainer => new MediaAudioEditView() { DataContext = this };

        public override bool IsEditing => _isEditing;

        /// <summary>
        /// This method is invoked when save property
        /// </summary>
        internal override void SaveProperties()
        {
            // Seconds go back to frames and percent back to a gain factor. For example, fade-in 2
            // becomes 50 frames, and volume 50 becomes "0.5", with a dot whatever the culture.
            NewEditPropertiesModel = new AudioEditPropertiesModel((int)(FadeIn * 25d), (int)(FadeOut * 25d), (Volume / 100.0).ToString(CultureInfo.InvariantCulture)) { TimeLineItem = LineItem };

            base.SaveProperties();
        }

        internal override void PropertyEditSave()
        {
            // Only forwards to the owner's callback, skipped when it is null.
            _propertyEditSaveAction?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            // Drops the UpToMusic subscription before the base disposal.
            Messenger.Default.Unregister<AddClipContent>(this);
            base.Dispose(disposing);
        }
    }
}
