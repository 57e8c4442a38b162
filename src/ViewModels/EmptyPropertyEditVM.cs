/*
 * Shows a fixed message in the property panel when there is no single clip to edit, with the text
 * chosen from the EmptyType given to the constructor. It has no timeline item and never sets
 * _isEditing, so IsEditing stays false.
 */
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.PropertyEditModule.Views;

namespace MovieMaker.PropertyEditModule.ViewModels
{
    public class EmptyPropertyEditVM : PropertyEditBase
    {
        #region field
        private string _contentText;
        private bool _isEditing;
        #endregion
        #region property

        public string ContentText
        {
            get { return _contentText; }
            set
            {
                SetProperty(ref _contentText, value);
            }
        }
        /// <summary>
        /// Any EmptyType other than the three handled here leaves ContentText null.
        /// </summary>
        public EmptyPropertyEditVM(EmptyType emptyType, ILog logger) : base(null, logger)
        {
            switch (emptyType)
            {
                case EmptyType.NoMaterial:
                    _contentText = "No material selected on the timeline";
                    break;
                case EmptyType.MultipleSelected:
                    _contentText = "Please choose only one clip to start editing";
                    break;
                case EmptyType.Notfound:
                    _contentText = "Clips lost on current timeine";
                    break;
            }
        }
        public override string Title => string.Empty;

        public override object EditContainer => new EmptyPropertyEditView() { DataContext = this };

        public override bool IsEditing => _isEditing;
        #endregion 
    }
}
