/*
 * Hosts the property-edit panel as a View typed to PropertyEditVM; ViewModel casts the DataContext
 * to that type, and Dispose calls ApiClient.RemoveStatusEvent to detach the status event.
 */
using System;
using MovieMaker.MVVM;
using System.Windows;
using System.Windows.Controls;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Model;
using System.Windows.Threading;
using MovieMaker.Models.Model.PropertyEditModel;
using GalaSoft.MvvmLight.Messaging;
using MovieMaker.PropertyEditModule.ViewModels;
using MovieMaker.DependencyInjection;

namespace MovieMaker.PropertyEditModule
{
    /// <summary>
    /// PropertyEditMainView.xaml 的交互逻辑
    /// </summary>
    public partial class PropertyEditMainView : View, IDisposable
    {
        /// <summary>
        /// The as-cast yields null when the DataContext is missing or is not a PropertyEditVM.
        /// </summary>
        internal PropertyEditVM ViewModel { get { return base.DataContext as PropertyEditVM; } }
        protected override Type VMType { get { return typeof(PropertyEditVM); } }

        public PropertyEditMainView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            ApiClient.RemoveStatusEvent();
        }
    }
}
