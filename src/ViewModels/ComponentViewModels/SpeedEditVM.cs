/*
 * View model for a video clip's playback speed and reverse flag. Speed is edited as an index into
 * a fixed list of eleven tick values, and loading snaps the clip's stored speed to the nearest
 * tick. Changes to the index, the reverse flag or a reset set the editing flag and invoke the
 * supplied save callback. SaveProperties turns the selected tick into a new properties model and
 * clears the flag. The clip is reloaded whenever a messenger message with the VideoSpeedEdit token
 * arrives, and Dispose removes that registration.
 */
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Base;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.PropertyEditModule.Views.ComponentViews;
using MovieMaker.UICommon.Unitity.Speed;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmMessenger = GalaSoft.MvvmLight.Messaging.Messenger;

namespace MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels
{
    public class SpeedEditVM : PropertyEditBase
    {
        private AddClipContent _addClipContent;
        private bool _isEditing;
        private int _speedIndex;
        private string _duration;
        private bool _isReverse;
        private int _realSpeed;
        private double _realSpeedValue;
        private Action _propertyEditSaveAction;

        public ICommand ResetCommand { get; private set; }
        /// <summary>
        /// A new list is built on every access. Index 5 holds 1.0, the normal speed, which the
        /// reset and the reset command's check look up.
        /// </summary>
        public List<double> SpeedTicks => new List<double>() { 0.01, 0.05, 0.1, 0.25, 0.5, 1.0, 2.0, 4.0, 8.0, 20.0, 50.0 };
        /// <summary>
        /// With eleven ticks the index range is 0 to 10.
        /// </summary>
        public int MaxSpeed => SpeedTicks.Count() - 1;
        public int MinSpeed => 0;

        /// <summary>
        /// Changing the index saves immediately.
        /// </summary>
        public int SpeedIndex
        {
            get => _speedIndex;
            set
            {
                if (SetProperty(ref _speedIndex, value))
                {
                    this.PropertyEditSave();
                }
            }
        }

        public string Duration
        {
            get => _duration;
            private set => SetProperty(ref _duration, value);
        }
        public bool IsReverse
        {
            get => _isReverse;
            set
            {
                if (SetProperty(ref _isReverse, value))
                {
                    this.PropertyEditSave();
                }
            }
        }
        public double RealSpeedValue
        {
            get => _realSpeedValue;
            set => SetProperty(ref _realSpeedValue, value);
        }
        /// <summary>
        /// Moving this index replaces RealSpeedValue with the tick at that index. If the index is
        /// unchanged, RealSpeedValue keeps whatever it held.
        /// </summary>
        public int RealSpeed
        {
            get => _realSpeed;
            set
            {
                if (SetProperty(ref _realSpeed, value))
                {
                    this.RealSpeedValue = this.SpeedTicks[value];
                }
            }
        }

        internal SpeedEditVM(ITimeLineItem timeLineItem, Action propertyEditSave, ILog logger) : base(timeLineItem, logger)
        {
            this.WriterLog("Speed Edit begin initializing");
            this._propertyEditSaveAction = propertyEditSave;
            // Reset is enabled while the index is not the 1.0 tick or the clip plays reversed.
            // 1.0f converts to exactly 1.0, so IndexOf finds index 5.
            this.ResetCommand = new CommandBase(this.DoReset, param => { return this.SpeedIndex != this.SpeedTicks.IndexOf(1.0f) || this.IsReverse; });
            this.InitialSpeedProperty(timeLineItem.ContentData as AddClipContent);
            MvvmMessenger.Default.Register<AddClipContent>(this, MovieMaker.UICommon.EnumType.TimeLineTokenType.VideoSpeedEdit, (param) =>
            {
                this.InitialSpeedProperty(param);
            });

            this.WriterLog("Speed Edit end initialized");
        }

        public void DoReset(object param)
        {
            // The fields are set directly so neither setter saves on its own; one save runs after
            // both values are reset.
            SetProperty<int>(ref _speedIndex, this.SpeedTicks.IndexOf(1.0f), "SpeedIndex");
            SetProperty(ref _isReverse, false, nameof(IsReverse));
            this.PropertyEditSave();
        }

        private void InitialSpeedProperty(AddClipContent addClipContent)
        {
            this._addClipContent = addClipContent;
            var speedValue = SpeedUtil.GetSpeedValue(addClipContent.Resource);
            // The +1 counts In and Out inclusively, so In 10 and Out 59 give 50 frames. The count
            // is only logged.
            var frames = int.Parse(addClipContent.Out) - int.Parse(addClipContent.In) + 1;

            SetProperty(ref _isReverse, SpeedUtil.GetIsReverse(addClipContent.Resource), nameof(IsReverse));
            SetProperty(ref _duration, TimeConverter.ConvertToString(this.LineItem.Duration), nameof(Duration));
            this.WriterLog($"Video Speed Frames:{frames},duration:{this.LineItem.Duration}");
            // A stored speed that is not exactly one of the ticks takes the nearest tick.
            SetProperty<int>(ref _speedIndex, this.SpeedTicks.IndexOf(this.SpeedTicks.OrderBy(t => Math.Abs(t - speedValue)).First()), "SpeedIndex");
            // RealSpeedValue first takes the exact stored speed. For 3.0, the nearest-tick choice
            // above is 2.0 at index 6, since 2.0 and 4.0 tie and OrderBy keeps the earlier one.
            SetProperty(ref _realSpeedValue, speedValue, nameof(RealSpeedValue));
            // If this index differs from the previous RealSpeed, the setter overwrites
            // RealSpeedValue with the tick, 2.0 in that example; otherwise the exact speed stays.
            this.RealSpeed = this.SpeedIndex;

            // The original model keeps the exact stored speed, not the snapped tick, and sets
            // IsAudio to false.
            this.OriginalEditPropertiesModel = new SpeedEditPropertiesModel() { MediaIsReverse = this.IsReverse, MediaSpeed = speedValue, IsAudio = false };
        }
        public override string Title => "Speed";
        public override object EditContainer => new SpeedEditView() { DataContext = this };
        public override bool IsEditing => _isEditing;

        internal override void SaveProperties()
        {
            // IsAudio is carried over from the original model, and the speed saved is the tick
            // value at the chosen index.
            this.NewEditPropertiesModel = new SpeedEditPropertiesModel(this.SpeedTicks[this.SpeedIndex], this.IsReverse, (this.OriginalEditPropertiesModel as SpeedEditPropertiesModel).IsAudio) { TimeLineItem = this.LineItem };
            base.SaveProperties();
            // Clearing the flag after the base save means IsEditing reflects only changes made
            // since the last save.
            _isEditing = false;
        }
        internal override void PropertyEditSave()
        {
            // The flag is set before the callback runs, so the callback already sees IsEditing as
            // true.
            _isEditing = true;
            if (_propertyEditSaveAction != null)
            {
                this._propertyEditSaveAction();
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Removes every AddClipContent handler of this instance, so VideoSpeedEdit reloads
            // stop after disposal.
            MvvmMessenger.Default.Unregister<AddClipContent>(this);
            base.Dispose(disposing);
        }
    }
}
