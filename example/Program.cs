// The start. A host loads this module; the host is not here, so this program does the host's part
// and no more: it registers the services that the module asks for, shows the property panel beside
// the preview's edit canvas, and announces the timeline item that is picked.
using System;
using System.IO;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using MovieMaker.Bll.Services;
using MovieMaker.DataCache.Interfaces;
using MovieMaker.GAService.ITF;
using MovieMaker.HtmlService;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.PropertyEditModule;
using MovieMaker.PropertyEditModule.ViewModels;
using MovieMaker.RatioService;

namespace MovieMaker.Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var app = new Application();
            var ioc = SimpleIoc.Default;
            ioc.Register<ILog, Logger>();
            ioc.Register<IGAService, GATraceService>();
            ioc.Register<ISystemFont, SystemFont>();
            ioc.Register<IHtmlToXamlConverter, HtmlToXamlConverter>();
            ioc.Register<IElementConverter, ElementConverter>();
            ioc.Register<IProjectManager, ProjectManager>();
            ioc.Register<IUserOperateData, UserOperateData>();
            ioc.Register<IPreviewEditOperate, DiagramCanvasManagement>();
            ioc.Register<PropertyEditVM>();
            CubeLUTFilesService.LutFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "luts");
            app.Run(new MainWindow());
        }
    }
}
