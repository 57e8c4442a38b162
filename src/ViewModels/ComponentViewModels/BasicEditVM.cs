/*
 * Edits the basic settings of one timeline clip: contrast, saturation, brightness, a 3D LUT choice
 * and the first filter and motion-filter effects, plus a display duration in seconds at 25 frames
 * per second for picture clips. The constructor fills the LUT list before loading the clip,
 * because loading merges the clip's own LUT files into that list. Each public setter marks the
 * editor as editing and invokes the callback supplied by the owning editor, and the three factor
 * setters also write into the clip's AttributeInfo. Loads and resets write backing fields
 * directly, so they raise no save. SaveProperties then turns the current values into a new
 * properties model, set beside the snapshot taken at load.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MovieMaker.Bll.Services;
using MovieMaker.GAService.Models.Export;
using MovieMaker.Models.Base;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model;
using MovieMaker.Models.Model.PropertyEditModel;
using System;
using System.IO;
using System.Windows.Input;
using MovieMaker.Common.Utls;
using MovieMaker.Models;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.PropertyEffects;
using MovieMaker.PropertyEditModule.Views.ComponentViews;
using MovieMaker.UICommon.EnumType;
using GalaSoft.MvvmLight.Messaging;

namespace MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels
{
    public class BasicEditVM : PropertyEditBase
    {
        #region Properties

        public ICommand ResetCommand { get; private set; }

        public ICommand ApplyToAllCommand { get; private set; }

        public ICommand DeleteEffectCommand { get; private set; }

        public ICommand DeleteMotionCommand { get; private set; }

        public ICommand DeleteLUTCommand { get; private set; }

        /// <summary>
        /// Set from the clip's raw-model category on each load, compared to MediaType.Pictures
        /// ignoring case; the duration maximum, the duration refresh, the reset rules and the
        /// UpdateEdit subscription all depend on it.
        /// </summary>
        public bool IsPicture { get; private set; }

        /// <summary>
        /// Determine the modified property type
        /// </summary>
        private bool _isEditing;

        /// <summary>
        /// Original clip content object
        /// </summary>
        private AddClipContent _addClipContent;

        /// <summary>
        /// Original Effect filter material model
        /// </summary>
        private MaterialModel _effectFilter;

        /// <summary>
        /// Original motion filter material model
        /// </summary>
        private MaterialModel _motionFilter;

        /// <summary>
        /// Original Effect filter material model
        /// </summary>
        public MaterialModel EffectFilter
        {
            get { return _effectFilter; }
            set { SetProperty(ref _effectFilter, value); }
        }

        /// <summary>
        /// Original motion filter material model
        /// </summary>
        public MaterialModel MotionFilter
        {
            get { return _motionFilter; }
            set { SetProperty(ref _motionFilter, value); }
        }

        /// <summary>
        /// DurationMax
        /// </summary>
        private double _durationMax;

        /// <summary>
        /// Duration
        /// </summary>
        private double _duration;

        /// <summary>
        /// RealPlayTime
        /// </summary>
        private double _realDuration;

        /// <summary>
        /// Original contrast factor
        /// </summary>
        private float _contrast;

        /// <summary>
        /// Original saturation factor
        /// </summary>
        private float _saturation;

        /// <summary>
        /// Original Brightness factor
        /// </summary>
        private float _brightness;

        /// <summary>
        /// Original LUT Item
        /// </summary>
        private LabelledValue<string> _LUTItem;

        /// <summary>
        /// Callback from the owning editor, run by PropertyEditSave after every change; the call is
        /// skipped when it is null.
        /// </summary>
        private Action _propertyEditSaveAction;

        /// <summary>
        /// Duration
        /// </summary>
        public double Duration
        {
            get { return _duration; }
            set
            {
                // Only the field and the save callback change here; the seconds value reaches the
                // clip as a frame count in SaveProperties.
                if (SetProperty(ref _duration, value))
                {
                    PropertyEditSave();
                }
            }
        }

        public double RealDuration
        {
            // Rounded to one decimal for display, so 4.56 reads as 4.6.
            get { return Math.Round(_realDuration, 1); }
            set { SetProperty(ref _realDuration, value); }
        }

        /// <summary>
        /// DurationMax
        /// </summary>
        public double DurationMax
        {
            get { return _durationMax; }
            private set { SetProperty(ref _durationMax, value); }
        }

        /// <summary>
        /// DurationMin
        /// </summary>
        public double DurationMin => 0.1;

        /// <summary>
        /// Maximum SCB Picture
        /// </summary>
        public int SCBMax => BscUtil.BscMax;

        /// <summary>
        /// Minimum SCB Picture
        /// </summary>
        public int SCBMin => BscUtil.BscMin;

        /// <summary>
        /// Original contrast factor
        /// </summary>
        public float Contrast
        {
            // The getter rounds to one decimal, so CanReset and SaveProperties see the rounded
            // value; a stored 0.04 reads as 0.
            get { return (float)Math.Round(_contrast, 1); }
            set
            {
                if (SetProperty(ref _contrast, value))
                {
                    // Written into the clip's attribute info before the save callback runs, so the
                    // clip model already holds the new factor when the callback runs.
                    _addClipContent.AttributeInfo.Contrast = value;
                    PropertyEditSave();
                }
            }
        }

        /// <summary>
        /// Original saturation factor
        /// </summary>
        public float Saturation
        {
            get { return (float)Math.Round(_saturation, 1); }
            set
            {
                if (SetProperty(ref _saturation, value))
                {
                    _addClipContent.AttributeInfo.Saturation = value;
                    PropertyEditSave();
                }
            }
        }

        /// <summary>
        /// Original Brightness factor
        /// </summary>
        public float Brightness
        {
            get { return (float)Math.Round(_brightness, 1); }
            set
            {
                if (SetProperty(ref _brightness, value))
                {
                    _addClipContent.AttributeInfo.Brightness = value;
                    PropertyEditSave();
                }
            }
        }

        /// <summary>
        /// Shared none entry whose label and value are both NoneLut; it stays first in LUTS and is
        /// the fallback and reset target, and CanDeleteLUT and CanReset compare against this
        /// instance.
        /// </summary>
        private LabelledValue<string> _noneLUT = new LabelledValue<string>(CubeLUTFilesService.NoneLut, CubeLUTFilesService.NoneLut);

        /// <summary>
        /// Original LUT Item
        /// </summary>
        public LabelledValue<string> LUTItem
        {
            get { return _LUTItem; }
            set
            {
                if (SetProperty(ref _LUTItem, value))
                {
                    PropertyEditSave();
                    // Selecting a LUT, clearing it through DoDeleteLUT included, also records a
                    // select-3D-LUT behavior event.
                    SaveLUTBehavior();
                } 

            }
        }

        #endregion

        #region Methods


        public  ObservableCollection<LabelledValue<string>> LUTS { get; private set; }
        /// <summary>
        /// Order matters: InitialLUT must run before InitialBasicProperty, which looks up and
        /// extends LUTS.
        /// </summary>
        internal BasicEditVM(ITimeLineItem timeLineItem, Action propertyEditSave,LogFactory.ITF.ILog logger) : base(timeLineItem, logger)
        {
            WriterLog("Basic Edit begin initializing");
            _propertyEditSaveAction = propertyEditSave;
            InitialLUT();
            InitialCommand();
            InitialBasicProperty(timeLineItem.ContentData as AddClipContent);
            // Each UpToBasic message reloads every value from the sent clip content; a null
            // payload is logged and leaves the current state as it is.
            Messenger.Default.Register<AddClipContent>(this, TimeLineTokenType.UpToBasic, (param) =>
            {
                InitialBasicProperty(param);
            });

            // IsPicture is read once here, after the first load, so only editors built on picture
            // clips subscribe; a true UpdateEdit message re-reads the duration from the timeline
            // item.
            if (IsPicture)
            {
                Messenger.Default.Register<bool>(this, TimeLineTokenType.UpdateEdit, (t) =>
                  {
                      if (t)
                      {
                          RefreshDuration();
                      }
                  });
            }
            WriterLog("Basic Edit end initialized");
        }
        /// <summary>
        /// Initialize the commands
        /// </summary>
        private void InitialCommand()
        {
            DeleteLUTCommand = new CommandBase(DoDeleteLUT, CanDeleteLUT);
            ResetCommand = new CommandBase(DoReset, CanReset);
            ApplyToAllCommand = new CommandBase(DoAppToAll);
            // Motion and effect deletion are enabled only while a matching effect is held;
            // apply-to-all has no condition.
            DeleteMotionCommand = new CommandBase(DoDeleteMotion, (param) => { return MotionFilter != null; });
            DeleteEffectCommand = new CommandBase(DoDeleteEffect, (param) => { return EffectFilter != null; });
        }
        /// <summary>
        /// Initialize the basic edit property
        /// </summary>
        /// <param name="addClipContent"></param>
        private void InitialBasicProperty(AddClipContent addClipContent)
        {
            if (addClipContent == null)
            {
                WriterError("Basic Clip Content is null");
                return;
            }
            // The new content replaces the old one and any earlier apply-to-all choice is cleared
            // before the values are read.
            _addClipContent = addClipContent;
            _IsApplyAll = false;
            // A missing attribute object is created so the reads below and the factor setters have
            // a target.
            if (addClipContent.AttributeInfo == null)
            {
                addClipContent.AttributeInfo = new EffectAttributeModel();
            }

            // Backing fields are set with the property name, bypassing the setters, so loading
            // neither marks the editor as editing nor invokes the save callback.
            SetProperty(ref _contrast, addClipContent.AttributeInfo.Contrast, nameof(Contrast));
            SetProperty(ref _saturation, addClipContent.AttributeInfo.Saturation, nameof(Saturation));
            SetProperty(ref _brightness, addClipContent.AttributeInfo.Brightness, nameof(Brightness));
            // Takes the raw model of the first effect whose material type is Filter, or null when
            // none matches; the motion filter below is found the same way.
            SetProperty(ref _effectFilter,
                _addClipContent.EffectIds.FirstOrDefault(t => t.RawModel._Type == MaterialType.Filter)?.RawModel,
                nameof(EffectFilter));
            SetProperty(ref _motionFilter,
                _addClipContent.EffectIds.FirstOrDefault(t => t.RawModel._Type == MaterialType.MotionFilter)?.RawModel,
                nameof(MotionFilter));

            if (addClipContent.AttributeInfo.LUTS != null && addClipContent.AttributeInfo.LUTS.Count != 0)
            {
                foreach (var item in addClipContent.AttributeInfo.LUTS)
                {
                    // Each stored LUT path is keyed by its file name without extension; a matching
                    // label gets the clip's path as its value, otherwise a new entry is added, so
                    // labels are not duplicated.
                    var lutLabel = Path.GetFileNameWithoutExtension(item.ToString());
                    var luts = LUTS.FirstOrDefault(t => t.Label == lutLabel);
                    if (luts == null)
                    {
                        LUTS.Add(new LabelledValue<string>(lutLabel, item.ToString()));
                    }
                    else
                    {
                        luts.Value = item.ToString();
                    }
                }
            }
            // Stored LUT names that are not found in the list fall back to the none item. The lookup
            // comes after the merge, so a clip's own LUT file is found.
            SetProperty(ref _LUTItem, LUTS.FirstOrDefault(t => t.Label == addClipContent.AttributeInfo.LUT3D) ?? _noneLUT,
                nameof(LUTItem));
            IsPicture = _addClipContent.RawModel.Category.Equals(MediaType.Pictures, StringComparison.InvariantCultureIgnoreCase);
            if (IsPicture)
            {
                // Maximum less the frames by which the In-to-Out span exceeds the timeline
                // duration. For example, Maximum 250, In 0, Out 124 and Duration 100 give 250 -
                // (125 - 100) = 225 frames, which is 9.0 seconds.
                var maxTime = LineItem.Maximum -
                        (int.Parse(_addClipContent.Out) - int.Parse(_addClipContent.In) + 1 - LineItem.Duration);
                DurationMax = Math.Round(TimeSpan.FromSeconds(maxTime / 25d).TotalSeconds, 1);
            }
            // Snapshot of the loaded values, used as the baseline for the saved change. It must be
            // built before RefreshDuration, which writes Frames into it.
            OriginalEditPropertiesModel = new MedisBasicEditPropertiesModel()
            {
                Contrast = _contrast,
                Saturation = _saturation,
                Brightness = _brightness,
                LUTItem = _LUTItem,
                EffectMaterialModel = _effectFilter,
                MotionMaterialModel = _motionFilter,
                IsPicture = IsPicture
            };
            RefreshDuration();
        }

        private void InitialLUT()
        {
            // The none item comes first, followed by the cached LUT files with each key as label
            // and each value as the stored value.
            LUTS = new ObservableCollection<LabelledValue<string>>() { _noneLUT };
            var luts = CubeLUTFilesService.GetCache();
            foreach (var item in luts)
            {
                LUTS.Add(new LabelledValue<string>(item.Key, item.Value));
            }
            // Starts on the none item so LUTItem has a value before any clip loads.
            _LUTItem = _noneLUT;
        }

        private void RefreshDuration()
        {
            // Non-picture clips keep their duration unchanged. Without a timeline item the
            // duration defaults to 5.0 seconds, recorded as 125 frames in the snapshot.
            if (IsPicture)
            {
                if (LineItem == null)
                {
                    SetProperty(ref _duration, 5.0, nameof(Duration));
                    (OriginalEditPropertiesModel as MedisBasicEditPropertiesModel).Frames = 5.0d * 25d;
                }
                else
                {
                    // Frames to seconds at 25 per second, rounded to one decimal: 115 frames give
                    // 4.6 seconds, while the snapshot keeps the exact frame count.
                    var duration = TimeSpan.FromSeconds(LineItem.Duration / 25d);
                    SetProperty(ref _duration, Math.Round(duration.TotalSeconds, 1), nameof(Duration));
                    (OriginalEditPropertiesModel as MedisBasicEditPropertiesModel).Frames = (int)LineItem.Duration;
                }
                // RealDuration is brought in line with the freshly read duration.
                RealDuration = Duration;
            }
        }
        /// <summary>
        /// Save select 3dlut ga log
        /// </summary>
        private void SaveLUTBehavior()
        {
            // The behavior record is skipped when no behavior service is set.
            _gAService?.RecordBehavior(new Select3dlut());
        }

        /// <summary>
        /// Save basic apply to all ga log
        /// </summary>
        private void SaveApplyallBehavior()
        {
            _gAService?.RecordBehavior(new Basicapplytoall());
        }
        private void DoDeleteLUT(object param)
        {
            LUTItem = _noneLUT;
        }

        private bool CanDeleteLUT(object param)
        {
            // Enabled only when a real LUT is chosen; the none item and null disable it.
            return LUTItem != null && LUTItem != _noneLUT;
        }

        /// <summary>
        /// Reset Effect Property
        /// </summary>
        /// <param name="param"></param>
        private void DoReset(object param)
        {
            // Reset clears the three factors in both the clip and the fields, and the LUT in the
            // field only, then runs a single save; effect and motion filters are left as they are.
            _addClipContent.AttributeInfo.Contrast = 0;
            _addClipContent.AttributeInfo.Brightness = 0;
            _addClipContent.AttributeInfo.Saturation = 0;
            SetProperty(ref _contrast, 0f, nameof(Contrast));
            SetProperty(ref _saturation, 0f, nameof(Saturation));
            SetProperty(ref _brightness, 0f, nameof(Brightness));
            // Set directly, so a reset records no select-3D-LUT behavior event.
            SetProperty(ref _LUTItem, _noneLUT, nameof(LUTItem));
            if (IsPicture)
            {
                // Picture duration returns to 125 frames less the span's extra frames over the
                // timeline duration. For example, In 0, Out 124 and Duration 100 give 125 - 25 =
                // 100 frames, which is 4.0 seconds.
                double time = 5.0d * 25d;
                if (LineItem != null)
                {
                     time -= int.Parse(_addClipContent.Out) - int.Parse(_addClipContent.In) + 1 - LineItem.Duration;
                }
                SetProperty(ref _duration, Math.Round(TimeSpan.FromSeconds(time / 25d).TotalSeconds, 1), nameof(Duration));
            }
            PropertyEditSave();
        }
        private bool CanReset(object param)
        {
            var result = false;
            int in_, out_;
            // The duration part applies only to picture clips with a timeline item and numeric In
            // and Out: reset is offered when the span is not exactly 125 frames, so In 0 and Out
            // 124 give false here.
            if (LineItem != null 
                && IsPicture 
                && _addClipContent != null 
                && int.TryParse(_addClipContent.In,out in_)
                && int.TryParse(_addClipContent.Out, out out_))
            {
                int time = (int)(5.0 * 25d);
                result = (!(out_ - in_ + 1== time));
            }
            // The factors go through their rounded getters, so a factor of 0.04 alone does not
            // enable reset.
            return (Contrast != 0 || Saturation != 0 || Brightness != 0 || LUTItem != _noneLUT) || result;
        }
        private void DoAppToAll(object param)
        {
            // The flag is copied into the new model by SaveProperties and cleared again on the
            // next load.
            _IsApplyAll = true;
            SaveApplyallBehavior();
            PropertyEditSave();
        }

        private void DoDeleteMotion(object param)
        {
            MotionFilter = null;
            PropertyEditSave();
        }


        private void DoDeleteEffect(object param)
        {
            EffectFilter = null;
            PropertyEditSave();
        }

        public override string Title => "Basic";

        /// <summary>
        /// A new view bound to this editor is created on each read.
        /// </summary>
        public override object EditContainer => new BasicEditView() { DataContext = this };

        public override bool IsEditing => _isEditing;

        /// <summary>
        /// This method is invoked when save property
        /// </summary>
        internal override void SaveProperties()
        {
            // With no change since the last save, only the base save runs and no new model is
            // built.
            if (!_isEditing)
            {
                base.SaveProperties();
                return;
            }
            // Captures the rounded current values and the timeline item; the snapshot built at
            // load stays as OriginalEditPropertiesModel.
            NewEditPropertiesModel = new MedisBasicEditPropertiesModel
            {
                IsApplyAll = _IsApplyAll,
                LUTItem = LUTItem,
                IsPicture = IsPicture,
                EffectMaterialModel = EffectFilter,
                MotionMaterialModel=MotionFilter,
                Brightness=Brightness,
                Saturation=Saturation,
                Contrast=Contrast,
                TimeLineItem=LineItem
            };
            if (IsPicture)
            {
                // Decimal, so that 4.6 seconds gives 115 frames and not 114.
                (NewEditPropertiesModel as MedisBasicEditPropertiesModel).Frames =(int)((decimal)Duration* 25);
            }
            base.SaveProperties();
            // Cleared after the base save, so IsEditing still reads true while that save runs.
            _isEditing = false;
        }

        internal override void PropertyEditSave()
        {
            // The flag is set first, so code reached through the callback sees IsEditing as true.
            _isEditing = true;
            _propertyEditSaveAction?.Invoke();
        }

        protected override  void Dispose(bool disposing)
        {
            // Drops both the UpToBasic and the UpdateEdit subscriptions for this instance before
            // the base disposal.
            Messenger.Default.Unregister<AddClipContent>(this);
            Messenger.Default.Unregister<bool>(this);
            base.Dispose(disposing);
        }
        #endregion
    }
}
