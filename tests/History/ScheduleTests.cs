using System;
using System.IO;
using System.Threading;
using Core;
using Model;
using Models;
using Xunit;

namespace Tests.History
{
    [Collection("SettingFolder")]
    public class ScheduleTests
    {
        [Fact]
        public void ScheduledTimeOfDayConnectsTheSite()
        {
            FolderNode folder = FolderNode.Load(AppPaths.SettingFolder).CreateChild("sched" + Guid.NewGuid().ToString("N"));
            folder.Settings.Data.SiteUrl = new[] { "http://127.0.0.1:1/" };
            try
            {
                var connections = new ConnectionManager();
                var site = new DownloadManager(folder.Settings);
                site.Initialize();
                connections.Scheduler.Schedule(site, new[] { DateTime.Now.AddSeconds(1.5).TimeOfDay }, false);
                Assert.False(connections.IsConnected(site));
                for (int i = 0; i < 100 && !connections.IsConnected(site); i++)
                    Thread.Sleep(100);
                Assert.True(connections.IsConnected(site));
            }
            finally
            {
                folder.Directory.Delete(true);
            }
        }
    }
}
