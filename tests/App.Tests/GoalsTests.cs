using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.BackendReplacement;
using Finetuner.Controls.Layouts.GoalsHorizontalCollectionView;
using Finetuner.Exceptions;
using Finetuner.Models.Goal;
using Finetuner.Models;
using Finetuner.Repositories.GoalRepository.Contracts;
using Finetuner.Repositories.GoalRepository;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.DataStorage;
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.ViewModels.Dialogs.AchievementDialog;
using Finetuner.ViewModels.Dialogs.MoreOptions;
using Finetuner.ViewModels.Statistics.DeactivateGoal;
using Finetuner.ViewModels.Statistics.Helpers.Contracts;
using Finetuner.ViewModels.Statistics.Helpers;
using Finetuner.ViewModels.Statistics.History;
using Finetuner.ViewModels.Statistics.SetNewGoal;
using Finetuner.ViewModels.Statistics;
using Finetuner.ViewModels.Wizard;
using Finetuner.ViewModels;
using Finetuner.Views.Dialogs;
using Finetuner.Views.Statistics.DeactivateGoal;
using Finetuner.Views.Statistics.History.Detail;
using Finetuner.Views.Statistics.History;
using Finetuner.Views.Statistics.SetNewGoal;
using Finetuner.Views.Statistics;
using Finetuner.Views.Wizard;
using Finetuner.Views;
using Finetuner;
using Newtonsoft.Json;
using Plugin.Connectivity;
using SkiaSharp.Views.Forms;
using Welsarex.Asgard.Backend.ApiClient.HttpApiClient;
using Welsarex.Core;
using Xamarin.Forms;
using Xunit;

public class GoalsTests
{
    /// <summary>
    /// Queues the command on the main thread without waiting; callers poll for its effect.
    /// </summary>
    static void Run<T>(ICommand command, T parameter) => Device.BeginInvokeOnMainThread(() => command.Execute(parameter));

    /// <summary>Demo mode through the pairing wizard (two demo processors), then the drawer's statistics entry, read.</summary>
    static StatisticsViewModel OpenDemoStatistics(AppRun run)
    {
        run.EnterDemoAndPairBoth();
        run.WaitFor<RemoteControlPage>();
        var drawer = (DrawerViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;
        Run(drawer.TappedCommand, drawer.MenuItems.Single(item => item.TargetPageType == typeof(StatisticsPage)));
        return Read(run);
    }

    /// <summary>Lays out and paints every Skia view of the page as a renderer would; returns how many painted.</summary>
    static int Paint(Element page)
    {
        // Counts only the paints raised before the method returns. Each view is given a 160 by 160
        // size before it is invalidated.
        int painted = 0;
        foreach (var view in Descendants(page).OfType<SKCanvasView>())
        {
            view.PaintSurface += (s, e) => painted++;
            view.Layout(new Rectangle(0, 0, 160, 160));
            view.InvalidateSurface();
        }
        return painted;
    }

    /// <summary>
    /// Follows logical children only, unlike the tree walk that also opens a ContentView's Content.
    /// </summary>
    static IEnumerable<Element> Descendants(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Descendants));

    static StatisticsViewModel Read(AppRun run)
    {
        var vm = (StatisticsViewModel)run.WaitFor<StatisticsPage>().BindingContext;
        // Statistics are read only once the logging data has been read and the page is no longer
        // busy.
        run.Until(() => vm.IsDataLoggingRead && !vm.IsBusy, "the logging data read");
        return vm;
    }

    static void Choose(AppRun run, StatisticsViewModel statistics, string automationId)
    {
        run.Run(statistics.OpenMoreOptionsCommand);
        run.Until(() => run.Popup?.BindingContext is MoreOptionsViewModel, "the menu");
        var menu = (MoreOptionsViewModel)run.Popup.BindingContext;
        Run(menu.TappedCommand, menu.Entries.Single(e => e.AutomationId == automationId));
    }

    [Fact]
    public void DemoGoalIsSetAchievedDeactivatedAndInHistory()
    {
        var run = AppRun.Start();
        var statistics = OpenDemoStatistics(run);
        Assert.NotNull(statistics.LoggingDataLeft.Data);
        Assert.NotNull(statistics.LoggingDataRight.Data);

        Choose(run, statistics, "OpenSetNewGoalPageButton");
        var newGoal = (SetNewGoalViewModel)run.WaitFor<SetNewGoalPage>().BindingContext;
        var type = newGoal.DataloggingTypeSource.Single(t => t.TargetedDataType == DataLoggingType.AverageUsagePerDayInHours);
        newGoal.SelectedDataLoggingType = type;
        Run(newGoal.DataloggingTypeChangedCommand, type);
        run.Until(() => newGoal.SaveChangesCommand.CanExecute(null), "a goal type chosen");
        // For average usage per day the target must lie between 1 and 16 hours.
        Assert.Equal((1.0, 16.0), (newGoal.MinimumGoalTargetValue, newGoal.MaximumGoalTargetValue));
        newGoal.TargetGoalValue = 4;
        run.Run(newGoal.SaveChangesCommand);
        run.Confirm();
        statistics = Read(run);
        run.Until(() => statistics.ActiveGoalsProgress.Count == 1, "the new goal shown");
        Assert.Equal(LevelOfAchivement.None, statistics.ActiveGoalsProgress[0].AchievementLevel);
        // The card is built from the list's item template and bound by hand, so its label text can
        // be checked.
        var card = (View)run.Top.FindByName<GoalsHorizontalCollectionView>("activeGoalsView").ItemTemplate.CreateContent();
        card.BindingContext = statistics.ActiveGoalsProgress[0];
        Assert.Contains(Descendants(card).OfType<Label>(), l => l.Text == "Average usage 4 hours");

        // The demo levels go by the goal's age: 80 s make level three.
        var repository = App.Services.FindService<IGoalManagementLocalStorageRepository>();
        // Backdating the stored goal by 80 seconds makes the rescan award level three.
        var stored = repository.GetGoals(0).ToList();
        stored.Single(g => g.IsActive).CreationDate = DateTime.UtcNow.AddSeconds(-80);
        repository.UpdateGoals(stored);
        run.Run(statistics.RescanCommand);
        run.Until(() => run.Popup is AchievementDialog, "the achievement dialog");
        var achievement = (AchievementDialogViewModel)run.Popup.BindingContext;
        Assert.Equal(LevelOfAchivement.LevelThree, achievement.AchievementLevel);
        // The achievement dialog must paint at least one Skia view.
        Assert.True(Paint(run.Popup) > 0);
        run.Run(achievement.CloseDialogCommand);
        run.Until(() => statistics.ActiveGoalsProgress.FirstOrDefault()?.AchievementLevel == LevelOfAchivement.LevelThree, "the goal at level three");
        // The statistics page must paint more than four Skia views.
        Assert.True(Paint(run.Top) > 4);

        // Another user's goal in the same store outlives this user's deactivation.
        var othersGoal = JsonConvert.DeserializeObject<DataLoggingGoalStored>(JsonConvert.SerializeObject(stored[0]));
        (othersGoal.Id, othersGoal.UserId) = (-1, 7);
        // The JSON round trip gives a separate copy, so stored[0] is not changed. Id -1 and user 7
        // make the copy a new goal of another user, which must survive the deactivation.
        repository.UpdateGoals(new[] { othersGoal });

        Choose(run, statistics, "OpenDeleteGoalPageButton");
        var deactivate = (DeactivateGoalViewModel)run.WaitFor<DeactivateGoalPage>().BindingContext;
        run.Until(() => deactivate.ActiveGoals.Count == 1, "the active goal listed");
        Run(deactivate.ActiveGoalPressedCommand, deactivate.ActiveGoals[0]);
        run.Run(deactivate.PrimaryCommand);
        run.Confirm();
        var question = run.Popup;
        // The question dialog is replaced by the success dialog, so the wait is for a popup other
        // than the question.
        run.Until(() => run.Popup != null && run.Popup != question, "the success dialog");
        run.Confirm();
        statistics = Read(run);
        run.Until(() => !statistics.IsBusy, "the statistics reloaded");
        Assert.Empty(statistics.ActiveGoalsProgress);
        Assert.Single(repository.GetGoals(7));

        Choose(run, statistics, "OpenHistory");
        var history = (GoalHistoryViewModel)run.WaitFor<GoalHistoryPage>().BindingContext;
        run.Until(() => history.GoalHistoryItemsSource.Any(g => g.TargetGoalValue == 4), "the goal in the history");
        var item = history.GoalHistoryItemsSource.Single(g => g.TargetGoalValue == 4);
        Assert.Equal(LevelOfAchivement.LevelThree, item.AchievementLevel);
        Run(history.OpenCommand, item);
        var detail = run.WaitFor<GoalDetailPage>();
        // The detail page lists four achievements for this goal.
        Assert.Equal(4, ((Finetuner.ViewModels.Statistics.History.Detail.GoalDetailViewModel)detail.BindingContext).Achievements.Count);
        Assert.Contains(Descendants(detail).OfType<Label>(), l => l.Text?.EndsWith("processor usage 4 hours") == true);
    }

    /// <summary>The goal rules against the backend replacement in this process, through GoalManagementService and RestService as the app builds them.</summary>
    [Fact]
    public async Task BackendGoalIsAchievedDeactivatedAndInHistory()
    {
        // Port 0 lets the system choose a free port. It is read and released so the backend can
        // listen on it.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}";
        tcp.Stop();
        await using var server = BackendServer.Build(new[] { "--urls", url });
        await server.StartAsync();
        var client = new HttpClientFactory(url + "/api/Finetuner/2.0.4", new HttpClientHandler(), true).GetClient();
        client.ApiKey = "YOUR_API_KEY";
        client.Udid = "goals-phone";
        var login = await client.User.Login("goals@example.com", 3);
        client.UserKey = login.AccessKey;
        long userId = login.AppUser.User.Id;

        // The private static field is read directly so the previous instance can be put back in
        // the finally block and later tests keep it.
        var instance = typeof(RestService).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        var before = instance.GetValue(null);
        RestService.Instance = new RestService(client, CrossConnectivity.Current);
        try
        {
            var goals = new GoalManagementService(new GoalManagementBackendRepository(RestService.Instance));
            await goals.SetActiveGoalAsync(userId, DataLoggingType.AverageUsagePerDayInHours, 8, 300);
            var set = Assert.Single(await goals.GetActiveGoalsAsync(userId));
            Assert.Equal(8, set.TargetAverageValueHoursPerDay);
            // A goal of a type outside the known ones never reaches the backend: the user gets the error.
            await Assert.ThrowsAsync<GeneralException>(() => goals.SetActiveGoalAsync(userId, (DataLoggingType)7, 8, 300));
            // The refused goal must not have been stored.
            Assert.Single(await goals.GetActiveGoalsAsync(userId));

            // Set 35 days ago at 300 minutes; the processors have logged 8 hours a day since: level four.
            var aged = new DataLoggingGoal(set.Id, userId, set.TargetDataType, 8, 300, DateTime.UtcNow.AddDays(-35), DateTime.UtcNow.AddDays(-35), set.Achievements, true);
            // 300 + 35 · 8 · 60 = 17 100 minutes, which is 16 800 more than the goal's 300. Over
            // 35 days that is 480 minutes, or 8 hours a day. The null entry is a side with no
            // data.
            var usage = new[] { new ProcessorUsageData(300 + 35 * 8 * 60, 0, 0, 8, 0, 0), null };
            var (updated, achieved, fixedGoals) = new GoalsHelper(new DataLoggingHelper()).UpdateAverageUsageAndAchivements(usage, new[] { aged });
            Assert.Empty(fixedGoals);
            Assert.InRange(Assert.Single(updated).CurrentAverageUsageInHours, 7.8, 8.2);
            Assert.Equal(LevelOfAchivement.LevelFour, Assert.Single(achieved).Achievements.Max(a => a.AchievementLevel));
            // The achievements are stored before deactivating, so the history keeps level four.
            await goals.UpdateAchievementsAsync(achieved);

            await goals.DeactivateGoalsAsync(new[] { set.Id });
            Assert.Empty(await goals.GetActiveGoalsAsync(userId));
            var history = Assert.Single(await goals.GetHistoryOfGoalsAsync(userId, true, null, null, 0));
            Assert.Equal((set.Id, LevelOfAchivement.LevelFour), (history.Id, history.Achievements.Max(a => a.AchievementLevel)));
        }
        finally
        {
            RestService.Instance = (IFinetunerRestApi)before;
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GoalsWithoutUsableLoggingDataAreRefused(bool demo)
    {
        // Both the demo helper and the backend helper must refuse the same input.
        IGoalsHelper helper = demo ? new DemoGoalsHelper(new DataLoggingHelper()) : new GoalsHelper(new DataLoggingHelper());
        var goal = new DataLoggingGoal(1, 1, DataLoggingType.SpeechInQuietAveragePerDayInHours, 2, 0, DateTime.UtcNow, true);
        // An empty usage array and an array of nulls must both throw ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => helper.UpdateAverageUsageAndAchivements(new ProcessorUsageData[0], new[] { goal }));
        Assert.Throws<ArgumentNullException>(() => helper.UpdateAverageUsageAndAchivements(new ProcessorUsageData[] { null, null }, new[] { goal }));
    }
}
