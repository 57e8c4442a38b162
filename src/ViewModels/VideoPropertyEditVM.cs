/*
 * Groups the editors shown for a video clip and routes saving to the one currently selected. The
 * basic, rotation and speed editors are always created, and an audio editor is added only when the
 * clip's media contains audio; each child receives this editor's PropertyEditSave as its change
 * callback. The first child, the basic editor, starts selected, and disposing this editor disposes
 * and removes every child.
 */
using MovieMaker.Bll.Services;
using MovieMaker.Models;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels;
using MovieMaker.PropertyEditModule.Views;
using System.Collections.ObjectModel;
using System.Linq;

namespace MovieMaker.PropertyEditModule.ViewModels
{
    public class VideoPropertyEditVM : PropertyEditBase
    {
        /// <summary>
        /// Determine the modified property type
        /// </summary>
        private bool _isEditing;
        private ObservableCollection<PropertyEditBase> _videoEditProperties;
        /// <summary>
        /// All property edit item collections
        /// </summary>
        public ObservableCollection<PropertyEditBase> VideoEditProperties
        {
            get { return _videoEditProperties; }
        }
        /// <summary>
        /// Current property edit item,e.g Basic,Rotation,Speed
        /// </summary>
        private PropertyEditBase _currentEditProperty;
        /// <summary>
        /// Current property edit item,e.g Basic,Rotation,Speed
        /// </summary>
        public PropertyEditBase CurrentEditProperty
        {
            get { return _currentEditProperty; }
            set { SetProperty(ref _currentEditProperty, value); }
        }
        internal VideoPropertyEditVM(ITimeLineItem timeLineItem, LogFactory.ITF.ILog logger) : base(timeLineItem,logger)
        {
            _videoEditProperties = new ObservableCollection<PropertyEditBase>
            {
                new BasicEditVM(timeLineItem,PropertyEditSave,logger),
                new RotationEditVM(timeLineItem,PropertyEditSave,logger),
                new SpeedEditVM(timeLineItem,PropertyEditSave,logger)
            };

            // The content data is cast to AddClipContent for the audio check; the audio editor,
            // when added, goes last.
            if (MediaInfoHelper.ContainAudio((timeLineItem.ContentData as AddClipContent).RawModel))
            {
                _videoEditProperties.Add(new MediaAudioEditVM(timeLineItem,PropertyEditSave,logger));
            }
            CurrentEditProperty = _videoEditProperties.First();
        }
        
        public override string Title => "Video Property";

        public override object EditContainer => new VideoPropertyEditView() { DataContext = this };

        public override bool IsEditing => _isEditing;

        /// <summary>
        /// This method is invoked when save property
        /// </summary>
        internal override void SaveProperties()
        {
            // Only the selected child saves; changes pending in other children are not saved by
            // this call.
            CurrentEditProperty.SaveProperties();
        }

        protected override void Dispose(bool disposing)
        {
            // Walks backwards so RemoveAt never shifts an entry still to be visited; null entries
            // are not disposed but are still removed.
            for (var i=VideoEditProperties.Count-1;i>=0;i--)
            {
                VideoEditProperties[i]?.Dispose();
                VideoEditProperties.RemoveAt(i);
            }
            base.Dispose(disposing);
        }

    }
}
