/*
 * Edits flip, rotation and uniform scale of an image element and keeps them in step with an edit
 * manager that holds the element's transform. Each user change in a setter or command builds a
 * full ResizeEditPropertiesModel from the cached fields and pushes it to the manager. The
 * manager's ChangedCompleted event and a messenger message push values the other way, into the
 * fields. Setter, command and ChangedCompleted changes mark the editor as editing, and
 * SaveProperties then turns the manager's stored properties and the current fields into an
 * original/new pair for the base class.
 */
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Base;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.PropertyEditModule.Views;
using System;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using MovieMaker.Models.Model;

namespace MovieMaker.PropertyEditModule.ViewModels
{
    public class ElementsPropertyEditVM : PropertyEditBase
    {
        #region field
        /// <summary>
        /// Set by SaveProperty; SaveProperties builds a model only while it is true and clears it
        /// afterwards.
        /// </summary>
        private bool _isEditing;

        private bool _flipH;
        private bool _flipV;
        private double _rotate;
        /// <summary>
        /// Per-axis factors as the manager stores them, where 1 is original size; _scale is the
        /// same value shown as a percent.
        /// </summary>
        private double _scaleX = 1;
        private double _scaleY = 1;
        private double _scale = 100;
        /// <summary>
        /// Offsets and alpha are not edited here, but they are kept so that each model sent to the
        /// manager carries them unchanged.
        /// </summary>
        private double _transformX;
        private double _transformY;
        private double _alpha = 1;
        private IEditManage _EditManage;
        private ResizeEditPropertiesModel originResizeModel;
        #endregion
        /// <summary>
        /// Reads the manager's current properties before anything else, so the fields hold the
        /// element's state from the start.
        /// </summary>
        internal ElementsPropertyEditVM(IEditManage editManagement, ITimeLineItem timeLineItem, ILog logger) :base(timeLineItem,logger)
        {
            _EditManage = editManagement;
            FlipCommand = new CommandBase(DoFlip);
            ResetCommand = new CommandBase(DoReset, CanReset);
            originResizeModel = _EditManage.GetProperty() as ResizeEditPropertiesModel;
            InitProperty(originResizeModel);
            _EditManage.ChangedCompleted += UpdateCompleted;
            // The handler loads the fields through InitProperty, which bypasses the setters, and
            // then hands the same model to the manager, so no UpdateEdit round trip runs and the
            // editing flag is not set.
            Messenger.Default.Register<ResizeEditPropertiesModel>(this, MovieMaker.Models.Model.EnumType.MessageTokenType.PropertyEditChanged, param =>
            {
                InitProperty(param);
                _EditManage.SetProperty(param);
            });
        }

        #region property
        public override string Title => "Elements Property";

        /// <summary>
        /// Builds a new view each time it is read.
        /// </summary>
        public override object EditContainer => new ElementsPropertyEditView() { DataContext = this };

        public override bool IsEditing => _isEditing;

        public bool FlipH
        {
            get { return _flipH; }
            set
            {
                if (SetProperty(ref _flipH, value))
                {
                    UpdateEdit();
                }
            }
        }
        public bool FlipV
        {
            get { return _flipV; }
            set
            {
                if (SetProperty(ref _flipV, value))
                {
                    UpdateEdit();
                }
            }
        }

        public double Rotate
        {
            get { return _rotate; }
            set
            {
                if (SetProperty(ref _rotate, value))
                {
                    UpdateEdit();
                }
            }
        }

        /// <summary>
        /// Rotation is in degrees, and UpdateCompleted folds the manager's angle into 0..360.
        /// </summary>
        public int RotateMax => 360;

        public int RotateMin => 0;

        public double Scale
        {
            get { return _scale; }
            set
            {
                // Scale is a percent applied to both axes, so 150 gives factors of 1.5 and 1.5.
                // Any different X and Y the element had become equal.
                if (SetProperty(ref _scale, value))
                {
                    _scaleX = Scale / 100;
                    _scaleY = Scale / 100;

                    UpdateEdit();
                }
            }
        }

        public int ScaleMax => 400;

        public int ScaleMin => 1;

        public ICommand FlipCommand { get; private set; }

        public ICommand ResetCommand { get; private set; }

        #endregion

        #region fun
        /// <summary>
        /// Toggles a flip through the field rather than the setter, so UpdateEdit runs once here. A
        /// parameter other than "Horizontal" or "Vertical" changes nothing but still pushes the
        /// model.
        /// </summary>
        private void DoFlip(object param)
        {
            if (param.ToString() == "Horizontal")
            {
                SetProperty(ref _flipH, !_flipH, "FlipH");
            }
            else if (param.ToString() == "Vertical")
            {
                SetProperty(ref _flipV, !_flipV, "FlipV");
            }
            UpdateEdit();
        }

        /// <summary>
        /// Writes the fields directly with their property names, so the UI refreshes without each
        /// setter pushing its own model. A single UpdateEdit then sends the reset state. Alpha is
        /// left as it is.
        /// </summary>
        private void DoReset(object param)
        {
            SetProperty(ref _flipH, false, "FlipH");
            SetProperty(ref _flipV, false, "FlipV");
            SetProperty(ref _rotate, 0, nameof(Rotate));
            SetProperty(ref _scale, 100, nameof(Scale));
            _scaleX = 1;
            _scaleY = 1;
            _transformX = 0;
            _transformY = 0;
            UpdateEdit();
        }

        private bool CanReset(object param)
        {
            return FlipH || FlipV || Rotate != 0 || Scale != 100;
        }

        /// <summary>
        /// Copies a model into the fields without calling UpdateEdit. The shown scale is the larger
        /// axis factor, so X 0.5 and Y 0.8 display as 80.
        /// </summary>
        private void InitProperty(ResizeEditPropertiesModel resizeModel)
        {
            SetProperty(ref _flipH, resizeModel.Flip_H, nameof(FlipH));
            SetProperty(ref _flipV, resizeModel.Flip_V, nameof(FlipV));
            SetProperty(ref _rotate, resizeModel.Rotate, nameof(Rotate));
            _scaleX = resizeModel.Scale_X;
            _scaleY = resizeModel.Scale_Y;
            SetProperty(ref _scale, Math.Max(_scaleX, _scaleY) * 100, nameof(Scale));
            _transformX = resizeModel.Transform_X;
            _transformY = resizeModel.Transform_Y;
            _alpha = resizeModel.Alpha;
        }


        /// <summary>
        /// Runs after the manager reports a finished change and pulls scale, offsets and angle back
        /// into the fields. The angle is normalised on the model object the manager returned.
        /// </summary>
        private void UpdateCompleted(object sender, EventArgs e)
        {
            var resizeModel = _EditManage.GetProperty() as ResizeEditPropertiesModel;
            _scaleX = resizeModel.Scale_X;
            _scaleY = resizeModel.Scale_Y;
            SetProperty(ref _scale, Math.Max(_scaleX, _scaleY) * 100, nameof(Scale));
            _transformX = resizeModel.Transform_X;
            _transformY = resizeModel.Transform_Y;
            // Whole turns are taken off, so 400 becomes 40 and 800 becomes 80.
            while (resizeModel.Rotate > RotateMax)
            {
                resizeModel.Rotate -= RotateMax;
            }
            // A negative angle gets one turn added, so -90 shows as 270. The cast drops any
            // fraction, so 45.7 becomes 45.
            var rotate = (int)((resizeModel.Rotate < 0 ? RotateMax : 0) + resizeModel.Rotate);
            SetProperty(ref _rotate, rotate, nameof(Rotate));
            // Marks the editor as editing so that the change reaches SaveProperties.
            SaveProperty();
        }

        /// <summary>
        /// Builds a new model from every field, not just the one changed, so the manager always
        /// receives a complete state.
        /// </summary>
        private void UpdateEdit()
        {
            ResizeEditPropertiesModel model = new ResizeEditPropertiesModel();
            model.Flip_H = _flipH;
            model.Flip_V = _flipV;
            model.Scale_X = _scaleX;
            model.Scale_Y = _scaleY;
            model.Transform_X = _transformX;
            model.Transform_Y = _transformY;
            model.Rotate = _rotate;
            model.Alpha = _alpha;
            _EditManage.SetProperty(model);
            SaveProperty();
        }

        private void SaveProperty()
        {
            _isEditing = true;
            PropertyEditSave();
        }

        /// <summary>
        /// Reads the original from the manager for this item's content and builds the new model
        /// from the fields, tagged with the timeline item. The flag is cleared before the base
        /// saves the pair, so a later call does nothing until another edit.
        /// </summary>
        internal override void SaveProperties()
        {
            if (_isEditing)
            {
                OriginalEditPropertiesModel = _EditManage.GetProperty(LineItem.ContentData as ContentBase) as ResizeEditPropertiesModel;
                NewEditPropertiesModel = new ResizeEditPropertiesModel(FlipH, FlipV, Rotate, _scaleX, _scaleY, _transformX, _transformY, _alpha);
                if (NewEditPropertiesModel != null)
                {
                    NewEditPropertiesModel.TimeLineItem = LineItem;
                }
                _isEditing = false;
                base.SaveProperties();
            }
        }
        #endregion
        /// <summary>
        /// Unregisters the message and unhooks the event, so neither can call back into this editor
        /// after it has been replaced.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Messenger.Default.Unregister<ResizeEditPropertiesModel>(this);
            if (_EditManage != null)
            {
                _EditManage.ChangedCompleted -= UpdateCompleted;
            }
            base.Dispose(disposing);
        }
    }

}
