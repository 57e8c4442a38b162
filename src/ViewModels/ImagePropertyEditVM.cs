/*
 * Groups the image editors as child editors, a basic one and a rotation one, built for the same
 * timeline item. Both get this editor's PropertyEditSave as their save callback. The view switches
 * between them through CurrentEditProperty, which starts at the first entry.
 */
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Base;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels;
using MovieMaker.PropertyEditModule.Views;
using System.Collections.ObjectModel;
using System.Linq;

namespace MovieMaker.PropertyEditModule.ViewModels
{
    public class ImagePropertyEditVM : PropertyEditBase
    {
        #region field
        private bool _isEditing;
        /// <summary>
        /// Filled once in the constructor and emptied only in Dispose.
        /// </summary>
        ObservableCollection<PropertyEditBase> _imageEditProperties;
        #endregion

        #region property
        
        /// <summary>
        /// Peoperty
        /// </summary>
        public ObservableCollection<PropertyEditBase> ImageEditProperties
        {
            get { return _imageEditProperties; }
        }

        private PropertyEditBase _currentEditProperty;

        public PropertyEditBase CurrentEditProperty
        {
            get { return _currentEditProperty; }
            set
            {
                SetProperty(ref _currentEditProperty, value);
            }
        }

        #endregion

        internal ImagePropertyEditVM(ITimeLineItem timeLineItem, ILog logger) : base(timeLineItem, logger)
        {
            _imageEditProperties = new ObservableCollection<PropertyEditBase>()
            {
                new BasicEditVM(timeLineItem,PropertyEditSave,logger),
                new RotationEditVM(timeLineItem,PropertyEditSave,logger)
            };
            CurrentEditProperty = _imageEditProperties.First();
        }

        public override string Title => "Image Property";

        public override object EditContainer => new ImagePropertyEditView { DataContext = this };

        public override bool IsEditing => _isEditing;

        /// <summary>
        /// Hands saving to whichever child is shown at that moment.
        /// </summary>
        internal override void SaveProperties()
        {
            CurrentEditProperty?.SaveProperties();
        }
        protected override void Dispose(bool disposing)
        {
            // Walks backwards so that RemoveAt does not shift entries still to be visited. Each
            // child is disposed before it is removed.
            for (int i = ImageEditProperties.Count - 1; i >= 0; i--)
            {
                ImageEditProperties[i]?.Dispose();
                ImageEditProperties.RemoveAt(i);
            }
            base.Dispose(disposing);
        }
    }
}
