/*
 * Edit panel for a transition between clips, holding its type, its duration and a display name.
 * Values are loaded from an AddTransitionContent, both at construction and whenever a Messenger
 * message with the TransitionProperty token arrives. Changing the type or duration, resetting, or
 * applying to all calls PropertyEditSave. SaveProperties packs the current values into a
 * TransitionPropertiesModel for the base class.
 */
using System;
using System.Linq;
using MovieMaker.Common.Utls;
using MovieMaker.Models.Base;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.PropertyEditModule.Views;
using MovieMaker.UICommon.EnumType;
using System.Windows.Input;
using MovieMaker.LogFactory.ITF;
using GalaSoft.MvvmLight.Messaging;

namespace MovieMaker.PropertyEditModule.ViewModels
{
    public class TransitionPropertyEditVM : PropertyEditBase
    {

        bool _isEditing = false;
        TransitionType _transitionMode;
        Double _duration;
        string _name;
        #region IPropertyEdit
        public override string Title
        {
            get
            {
                return "Transition Property";
            }
        }

        #region Command

        public ICommand ResetCommand { get; private set; }
        public ICommand ApplyToAllCommand { get; private set; }

        #endregion

        public override object EditContainer
        {
            get
            {
                return new TransitionPropertyEditView { DataContext = this };
            }
        }

        public override bool IsEditing
        {
            get
            {
                return _isEditing;
            }
        }

        /// <summary>
        /// PropertyEditSave runs only when SetProperty reports a real change, so setting the same
        /// value again does not save.
        /// </summary>
        public TransitionType TransitionMode
        {
            get
            {
                return _transitionMode;
            }
            set
            {
                if (SetProperty(ref _transitionMode, value))
                {
                    PropertyEditSave();
                }
            }
        }
        /// <summary>
        /// Upper and lower slider bounds in seconds. SaveProperties only enforces the lower one.
        /// </summary>
        public Double DurationMax
        {
            get
            {
                return 2d;
            }
        }
        public Double DurationMin
        {
            get
            {
                return 0.3;
            }
        }
        public Double Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                if (SetProperty(ref _duration, value))
                {
                    PropertyEditSave();
                }
            }
        }

        /// <summary>
        /// The name is shown but not saved, so its setter does not call PropertyEditSave.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
            }
        }


        #endregion
        internal TransitionPropertyEditVM(ITimeLineItem timeLineItem, MovieMaker.LogFactory.ITF.ILog logger)
            : base(timeLineItem, logger)
        {
            WriterLog("Transition Edit begin initializing");
            this.InitialTransitionProperty(timeLineItem.ContentData as AddTransitionContent);

            ResetCommand = new CommandBase(this.DoReset, this.CanReset);
            ApplyToAllCommand = new CommandBase(this.DoApplyToAll);

            // 信使机制 接受Token:TransitionProperty,设置PropertyModel.
            Messenger.Default.Register<AddTransitionContent>(this, TimeLineTokenType.TransitionProperty, param =>
             {
                 this.InitialTransitionProperty(param);
             });
            WriterLog("Transition Edit end initialized");
        }

        #region 命令

        /// <summary>
        /// Reset is enabled unless both values already equal the defaults that DoReset restores.
        /// </summary>
        private bool CanReset(object param)
        {
            return (Duration != 1d || TransitionMode != TransitionType.FadeThrough);
        }

        /// <summary>
        /// Writes the fields through SetProperty directly instead of the public setters, so only
        /// one save happens, after both defaults are in place.
        /// </summary>
        private void DoReset(object param)
        {
            this.SetProperty(ref _transitionMode, TransitionType.FadeThrough, "TransitionMode");
            this.SetProperty(ref _duration, 1d, "Duration");

            this.PropertyEditSave();
        }

        /// <summary>
        /// The flag goes into the model built by SaveProperties. InitialTransitionProperty clears
        /// it again when new content loads.
        /// </summary>
        private void DoApplyToAll(object param)
        {
            _IsApplyAll = true;
            this.PropertyEditSave();
        }


        #endregion

        /// <summary>
        /// Null content is logged and ignored, so the previous values stay. The fields are set
        /// directly, so loading raises change notifications but never saves.
        /// </summary>
        void InitialTransitionProperty(AddTransitionContent addTransitionContent)
        {
            if (addTransitionContent == null)
            {
                this.WriterError($"Transition Content is null", null);
                return;
            }

            // 还原的时候IsApplyAll归false IsApplyAll后面覆盖前端结果
            _IsApplyAll = false;

            this.SetProperty(ref _transitionMode, addTransitionContent.TransitionType, "TransitionMode");
            this.SetProperty(ref _duration, addTransitionContent.Duration, "Duration");
            this.SetProperty(ref _name, addTransitionContent.RawModel.DisplayName, "Name");

            //Store the original data.
            OriginalEditPropertiesModel = new TransitionPropertiesModel(_duration, _transitionMode, false);
        }

        internal override void SaveProperties()
        {
            // Durations below DurationMin are raised to it: 0.1 is saved as 0.3.
            NewEditPropertiesModel = new TransitionPropertiesModel(Math.Max(this.Duration, this.DurationMin), TransitionMode, _IsApplyAll) { TimeLineItem = LineItem };

            base.SaveProperties();
        }

        protected override void Dispose(bool disposing)
        {
            //Clean up the messaging registered in the constructor
            Messenger.Default.Unregister<AddTransitionContent>(this);

            base.Dispose(disposing);
        }
    }
}
