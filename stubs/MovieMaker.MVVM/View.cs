// Stand-in for the host's MovieMaker.MVVM assembly: a view whose DataContext is its view model,
// taken from the container that the host fills.
using System;
using System.ComponentModel;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Ioc;

namespace MovieMaker.MVVM
{
    public class View : UserControl
    {
        protected virtual Type VMType => null;

        public View()
        {
            if (VMType != null && !DesignerProperties.GetIsInDesignMode(this))
            {
                DataContext = SimpleIoc.Default.GetInstance(VMType);
            }
        }
    }
}
