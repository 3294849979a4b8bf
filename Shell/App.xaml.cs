/*
 * Runs the Silverlight application's lifecycle. The constructor wires the startup, exit and
 * unhandled-exception handlers before InitializeComponent. When running out of browser, startup
 * begins an update check and then runs the Prism bootstrapper; in the browser it only shows the
 * Regulamin view. Unhandled exceptions are logged through the DataService from the service
 * locator, with BugLogger as a fallback, and then the user is shown a message. The install-state
 * handler calls the DataService's UnregDev when the state becomes NotInstalled.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism;
using RenbeRia.Silverlight.Play.Shell.Views;
using System.Threading.Tasks;
using RenbeRia.Silverlight.Play.Common.Services;
using CommonServiceLocator;
using System.Diagnostics;
using System.Windows.Browser;
using RenbeRia.Silverlight.Play.Common.Logging.Bugsense;

namespace RenbeRia.Silverlight.Play.Shell
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        async void App_InstallStateChanged(object sender, EventArgs e)
        {
            // Only NotInstalled triggers work; every other state falls through to the empty
            // default.
            switch (this.InstallState)
            {
                case InstallState.NotInstalled:

                    DataService dataService = ServiceLocator.Current.GetInstance<DataService>();

                    try
                    {
                        // StartNew over a task-returning method yields a nested task, and Unwrap
                        // gives the inner one, so awaiting it waits for UnregDev itself to finish
                        // rather than just for it to start.
                        var task = Task.Factory.StartNew(dataService.UnregDev).Unwrap();
                        // The modal box is shown while UnregDev already runs, and the await
                        // follows once it is dismissed.
                        MessageBox.Show("Wylogowuje urządzenie...");
                        await task;
                        MessageBox.Show("Poprawnie wylogowano urządzenie przy odinstalowaniu aplikacji.");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Wystąpił problem podczas próby wylogowania urządzenia przy odinstalowaniu apliakcji: " + ex.Message);
                    }
                    
                    break;
                default:
                    break;
            }
        }        

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Bootstrapper setup and update checks happen only out of browser.
            if (Application.Current.IsRunningOutOfBrowser)
            {
                UpdateChecking();
                var bootstrapper = new Bootstrapper();
                bootstrapper.Run();
            }
            else
            {
                this.RootVisual = new Regulamin();
            }
        }

        private void UpdateChecking()
        {
            // The handler is attached before the async check starts so its completion cannot be
            // missed.
            Application.Current.CheckAndDownloadUpdateCompleted += Application_CheckAndDownloadUpdateCompleted;
            Application.Current.CheckAndDownloadUpdateAsync();
        }

        void Application_CheckAndDownloadUpdateCompleted(object sender, CheckAndDownloadUpdateCompletedEventArgs e)
        {
            if(e.UpdateAvailable)
            {               
                MessageBox.Show("Pobrana została aktualizacja - w celu instalacji uruchom ponownie aplikację");                
            }
        }

        private async void Application_Exit(object sender, EventArgs e)
        {                       
        }

        async void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached, Handled stays false and the exception reaches the
            // debugger.
            if (Debugger.IsAttached)
            {
                return;
            }

            // Marking the exception handled keeps the application running.
            e.Handled = true;
            Task task = null;
            try
            {
                DataService dataService = ServiceLocator.Current.GetInstance<DataService>();
                await dataService.Log(e.ExceptionObject);
            }
            catch (Exception)
            {
                // Reached if resolving the DataService or its Log call throws; the fallback task
                // is awaited after the catch block.
                task = BugLogger.Log(e.ExceptionObject, "UnhandledException");
            }

            if (task != null)
            {
                await task;
            }
            MessageBox.Show("Przepraszamy, wystąpił nieznany problem. Proszę ponownie uruchomić aplikację.");            
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become apostrophes and CRLF becomes a literal \n, so the text
                // stays inside the JavaScript string literal passed to Eval.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");

                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
