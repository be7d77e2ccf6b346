/*
 * Builds the app's start-up flow: it registers this assembly for view lookup, creates view models
 * with their bound pages, and chains a license-terms screen, a disclaimer screen and the master
 * page. The license screen is shown only while TrainingsModule reports the terms as not accepted;
 * otherwise start-up goes straight to the disclaimer. Lifecycle overrides broadcast "resuming" and
 * "sleeping" messages and save the training repository on sleep. App Center crash reporting is
 * started with a prompt that asks the user whether to send each report.
 */
using System;
using System.Reflection;
using GasDetectionTraining.Xfvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GasDetectionTraining.Business;
using GasDetectionTraining.Platform;
using GasDetectionTraining.ViewModels;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;


namespace GasDetectionTraining
{
  public partial class App : Application
  {
    public App()
    {
      InitializeComponent();

      // This assembly is registered here, before any PageForViewModel call below, because that
      // method finds pages through ViewLocator.
      AssemblySourceCache.Install();
      AssemblySource.Instance.Add(GetType().GetTypeInfo().Assembly);

      var trainingsModule = new TrainingsModule(DependencyService.Get<ISettings>());

      var disclaimerViewModel = new DisclaimerViewModel();
      var masterViewModel = new MasterViewModel();

      // Both pages are built up front so the Accepted handlers below can swap them in without
      // creating views mid-transition.
      Page disclaimerPage = PageForViewModel(disclaimerViewModel);
      Page masterPage = PageForViewModel(masterViewModel);

      disclaimerViewModel.Declined += () =>
      {
        MainPage.DisplayAlert(
          GasDetectionTraining.Resources.Translations.Translation.Disclaimer_Dialog_Reject_Title,
          GasDetectionTraining.Resources.Translations.Translation.Disclaimer_Dialog_Reject_Content,
          GasDetectionTraining.Resources.Translations.Translation.Disclaimer_Dialog_Reject_Button_Ok);
      };
      disclaimerViewModel.Accepted += async () =>
      {
        // The current page fades to transparent over 250 ms before it is replaced by the master
        // page.
        await MainPage.FadeTo(0, 250, Easing.CubicOut);
        MainPage = masterPage;
      };

      if (!trainingsModule.AcceptedLicenseTerms)
      {
        var licenseTermsViewModel = new LicenseTermsViewModel();
        licenseTermsViewModel.Accepted += async () =>
        {
          // Acceptance is recorded on trainingsModule, whose AcceptedLicenseTerms value decides
          // the branch above at start-up.
          trainingsModule.AcceptedLicenseTerms = true;
          await MainPage.FadeTo(0, 250, Easing.CubicOut);
          MainPage = disclaimerPage;
        };
        licenseTermsViewModel.Declined += () =>
        {
          MainPage.DisplayAlert(
            GasDetectionTraining.Resources.Translations.Translation.LicenseTerms_Dialog_Reject_Title,
            GasDetectionTraining.Resources.Translations.Translation.LicenseTerms_Dialog_Reject_Content,
            GasDetectionTraining.Resources.Translations.Translation.LicenseTerms_Dialog_Reject_Button_Ok);
        };
        MainPage = PageForViewModel(licenseTermsViewModel);
      }
      else
      {
        MainPage = disclaimerPage;
      }
    }

    protected override void OnStart()
    {
      base.OnStart();

      // The handler is assigned before AppCenter.Start so that crash reports wait for the user's
      // choice instead of being sent at once.
      Crashes.ShouldAwaitUserConfirmation = CrashConfirmationHandler;
      AppCenter.Start($"ios={Constants.MsAppCenter.iOSSecret};android={Constants.MsAppCenter.AndroidSecret};", typeof(Crashes));
    }

    private Page PageForViewModel(ViewModelBase viewModel)
    {
      // The view model is paired with its located page and bound, so each screen's events reach
      // the handlers above.
      Page page = ViewLocator.LocateForModel(viewModel, null).AsPage();
      ViewBinder.Bind(viewModel, page, null);
      return page;
    }

    protected override void OnResume()
    {
      base.OnResume();
      MessagingCenter.Send(this, "resuming");
    }

    protected override void OnSleep()
    {
      base.OnSleep();
      MessagingCenter.Send(this, "sleeping");

      // Training data is saved whenever the app goes to the background.
      Business.Training.Repository.Save();
    }

    private bool CrashConfirmationHandler()
    {
      // The action sheet is posted to the main thread because it is UI work.
      Device.BeginInvokeOnMainThread(() =>
    {
      var message = GasDetectionTraining.Resources.Translations.Translation.Crash_Detected_Send_Report;
      var alwaysSend = GasDetectionTraining.Resources.Translations.Translation.Crash_Detected_Always_Send;
      var send = GasDetectionTraining.Resources.Translations.Translation.Crash_Detected_Send;
      var doNotSend = GasDetectionTraining.Resources.Translations.Translation.Crash_Detected_Do_Not_Send;

      Current.MainPage.DisplayActionSheet(
        message,
        null,
        null,
        send, alwaysSend, doNotSend)
      .ContinueWith(arg =>
      {
        var result = arg.Result;

        UserConfirmation confirmation;
        if (result == send)
        {
          confirmation = UserConfirmation.Send;
        }
        else if (result == alwaysSend)
        {
          confirmation = UserConfirmation.AlwaysSend;
        }
        else
        {
          // A dismissed sheet, or any result other than the two send options, counts as DontSend.
          confirmation = UserConfirmation.DontSend;
        }
        AppCenterLog.Debug("GalrodorGasDetection", $"User selected confirmation option: \"{result}\"");

        // Continue sending logs after user confirmation.
        Crashes.NotifyUserConfirmation(confirmation);
      });
    });
      // Returning true makes App Center hold reports until NotifyUserConfirmation is called.
      return true;
    }
  }
}
