/*
 * View model for a clip's rotation and flip settings. It reads the angle and flip flags from the
 * clip's attribute info when constructed, and again whenever a messenger message with the
 * RotationEdit token delivers a clip. Changes to the angle, a flip or a reset mark it as editing
 * and invoke the save callback passed in. SaveProperties then packs the current angle and flags
 * into a new properties model beside the original captured at load, and Dispose removes the
 * messenger registration.
 */
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Base;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models.PropertyEffects;
using MovieMaker.PropertyEditModule.Views.ComponentViews;
using System;
using System.Windows.Input;
using MvvmMessenger = GalaSoft.MvvmLight.Messaging.Messenger;

namespace MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels
{
    public class RotationEditVM : PropertyEditBase
    {
        /// <summary>
        /// This is the clip being edited. Flips are toggled directly on its attribute info, so
        /// those changes are made on the clip object itself before any save.
        /// </summary>
        private AddClipContent _addClipContent;
        private bool _isEditing;
        private int _rotate;
        private Action _propertyEditSaveAction;


        public ICommand FlipCommand { get; private set; }
        public ICommand ResetCommand { get; private set; }
        public int Rotate
        {
            get => _rotate;
            set
            {
                // Only an actual change marks editing and triggers a save; setting the same value
                // does nothing.
                if (SetProperty(ref _rotate, value))
                {
                    _isEditing = true;
                    this.PropertyEditSave();
                }
            }
        }
        public int RotateMax => 360;
        public int RotateMin => 0;

        internal RotationEditVM(ITimeLineItem timeLineItem, Action propertyEditSave, ILog logger) : base(timeLineItem, logger)
        {
            this.WriterLog("Rotaion Edit begin initializing");
            this._propertyEditSaveAction = propertyEditSave;
            this.FlipCommand = new CommandBase(this.DoFlip);
            this.ResetCommand = new CommandBase(this.DoReset, this.CanReset);

            InitialRotationProperty(timeLineItem.ContentData as AddClipContent);

            // Only messages sent with this token reach the handler. The handler reloads all state
            // from the delivered clip and clears the editing flag.
            MvvmMessenger.Default.Register<AddClipContent>(this, MovieMaker.UICommon.EnumType.TimeLineTokenType.RotationEdit, (param) =>
            {
                this.InitialRotationProperty(param);
            });

            this.WriterLog("Rotaion Edit end initialized");
        }

        private void DoFlip(object param)
        {
            // Any other parameter skips both flips and leaves the editing flag unchanged, but the
            // save callback still runs.
            if (param.ToString() == "Horizontal")
            {
                this._addClipContent.AttributeInfo.FlipH = !this._addClipContent.AttributeInfo.FlipH;
                _isEditing = true;
            }
            if (param.ToString() == "Vertical")
            {
                this._addClipContent.AttributeInfo.FlipV = !this._addClipContent.AttributeInfo.FlipV;
                _isEditing = true;
            }
            this.PropertyEditSave();
        }
        private void DoReset(object param)
        {
            this._addClipContent.AttributeInfo.FlipH = false;
            this._addClipContent.AttributeInfo.FlipV = false;
            // The field is set through SetProperty instead of the Rotate setter, so the change
            // notification fires without a second save. One save runs after all three resets.
            this.SetProperty<int>(ref this._rotate, 0, "Rotate");
            _isEditing = true;
            this.PropertyEditSave();
        }
        private bool CanReset(object param)
        {
            // Reset is available only while a flip is set or the angle is non-zero.
            return this._addClipContent.AttributeInfo.FlipH || this._addClipContent.AttributeInfo.FlipV || this.Rotate != 0;
        }
        private void InitialRotationProperty(AddClipContent addClipContent)
        {
            // A null clip is logged and ignored, leaving the previous clip and values in place.
            if (addClipContent == null)
            {
                this.WriterError("Rotation Content is null", null);
                return;
            }
            this._isEditing = false;
            this._addClipContent = addClipContent;
            // Missing attribute info is created on the clip itself, so the flip reads below and in
            // the commands have an object to work on.
            if (addClipContent.AttributeInfo == null)
            {
                addClipContent.AttributeInfo = new EffectAttributeModel();
            }
            // The original model starts at angle 0 and is updated below only when a rotate filter
            // exists, so a clip without one records 0 as its original angle.
            this.OriginalEditPropertiesModel = new MedisRotationEditPropertiesModel(0, this._addClipContent.AttributeInfo.FlipH, this._addClipContent.AttributeInfo.FlipV);
            if (addClipContent.AttributeInfo.FilterRotate != null)
            {
                // The angle comes from the filter's transition.fix_rotate_x property, parsed as an
                // integer. Setting the field directly keeps the load from counting as an edit or
                // saving.
                var rotate = int.Parse(addClipContent.AttributeInfo.FilterRotate.Property["transition.fix_rotate_x"]?.ToString());
                this.SetProperty<int>(ref _rotate, rotate, "Rotate");
                (this.OriginalEditPropertiesModel as MedisRotationEditPropertiesModel).MediaRotation = this.Rotate;

            }
            else
            {
                this.SetProperty<int>(ref this._rotate, 0, "Rotate");
            }
        }

        public override string Title => "Rotation";
        public override object EditContainer => new RotationEditView() { DataContext = this };
        public override bool IsEditing => _isEditing;

        internal override void SaveProperties()
        {
            // The new model takes the current angle and the flip flags as now stored on the clip.
            // It is tied to this line item before the base class saves.
            this.NewEditPropertiesModel = new MedisRotationEditPropertiesModel(this.Rotate, this._addClipContent.AttributeInfo.FlipH, this._addClipContent.AttributeInfo.FlipV) { TimeLineItem = this.LineItem };
            base.SaveProperties();
        }
        internal override void PropertyEditSave()
        {
            if (_propertyEditSaveAction != null)
            {
                this._propertyEditSaveAction();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unregisters every AddClipContent handler of this instance, so messages stop reaching
            // it after disposal.
            MvvmMessenger.Default.Unregister<AddClipContent>(this);
            base.Dispose(disposing);
        }
    }
}
