/*
 * Base view model for a property editor bound to one timeline item. Subclasses fill
 * OriginalEditPropertiesModel and NewEditPropertiesModel. SaveProperties hands the pair to an
 * UpdatePropertyManager when they differ or when _IsApplyAll is set. Logging goes through
 * WriterLog and WriterError, and the GA service is taken from the application's services at
 * construction.
 */
using MovieMaker.GAService.ITF;
using MovieMaker.LogFactory;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.MVVM;
using MovieMaker.DependencyInjection;
using System;
using MovieMaker.LogFactory.ITF;

namespace MovieMaker.PropertyEditModule
{
    public abstract class PropertyEditBase : ViewModelBase
    {
        private ILog _Logger;
        protected bool _IsApplyAll;
        private UpdatePropertyManager _UpdatePropertyManager;
        protected IGAService _gAService;

        public abstract string Title { get; }

        public ITimeLineItem LineItem { get; private set; }

        public AbstractPropertiesModel OriginalEditPropertiesModel { get; protected set; }

        public AbstractPropertiesModel NewEditPropertiesModel { get; protected set; }

        public abstract object EditContainer { get; }

        public abstract bool IsEditing { get; }

        public PropertyEditBase(ITimeLineItem timeLineItem, ILog logger)
        {
            this.LineItem = timeLineItem;
            this._Logger = logger;
            _UpdatePropertyManager = new UpdatePropertyManager();
            _gAService = ApplicationServiceExtensions.GetService<IGAService>(System.Windows.Application.Current);
        }

        protected void WriterLog(string msg)
        {
            _Logger.Log(LogType.INFO, msg);
        }

        protected void WriterError(string msg, Exception ex = null)
        {
            _Logger.Log(LogType.ERROR, msg, ex);
        }

        internal virtual void PropertyEditSave()
        {
            SaveProperties();
        }

        /// <summary>
        /// 属性保存
        /// </summary>
        internal virtual void SaveProperties()
        {
            var oldProperties = OriginalEditPropertiesModel;
            AbstractPropertiesModel newProperties = null;
            // A null original counts as a change, because the ?? false makes the test false and
            // the new model is chosen. For example, equal models with _IsApplyAll false send
            // nothing; with it true, the new model is sent anyway.
            if (OriginalEditPropertiesModel?.Equals(NewEditPropertiesModel) ?? false)
            {
                newProperties = null;
            }
            else
            {
                newProperties = NewEditPropertiesModel;
            }

            if (newProperties == null && _IsApplyAll)
            {
                newProperties = NewEditPropertiesModel;
            }

            if (newProperties != null)
            {
                // oldProperties may be null here when no original model was set.
                this._UpdatePropertyManager.SaveProperties(oldProperties, newProperties);
            }
        }
    }
}
