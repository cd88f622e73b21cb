/*
 * Tests how BundleVersionChecker picks a theme version and which notice it opens when none fits,
 * and also tests QueueControl's delays. Use boots a fresh app and writes the user's content,
 * status and current theme straight into GlobalData, so the checker reads only what a test built.
 */
using System.Collections.Generic;
using System.Linq;
using Scripts.Behavior;
using UnityEngine;
using Xunit;

public class BundleVersionCheckerTests
{
    static Package Package(string name, int status = 1) => new Package { fileName = name, status = status, version = "1" };
    static Version Version(string version, params Package[] packages) => new Version { version = version, packages = packages };

    static Theme Use(int userStatus, params Version[] versions)
    {
        var theme = new Theme { themeId = 5, name = "theme", versions = versions.ToList() };
        Frames.Boot();
        GlobalData.Instance.UserContent = "{}";
        GlobalData.Instance.UserContentDic = new Dictionary<string, Theme> { { theme.name, theme } };
        GlobalData.Instance.UserInfo = new User { status = userStatus };
        GlobalData.Instance.CurrentTheme = theme;
        return theme;
    }

    [Theory]
    [InlineData(3, "3")]
    [InlineData(1, "1")]
    public void VersionIsTheNewestWithPackagesOfTheUsersStatusOrAnyStatusForStatus3(int userStatus, string expected)
    {
        // Version 4 has no packages and is skipped. Version 3's only package has status 2, so it
        // counts for user status 3, which takes any status, but not for status 1, which falls back
        // to version 1.
        var theme = Use(userStatus,
            Version("1", Package("windows_bundle.unity3d", 1)),
            Version("3", Package("windows_bundle.unity3d", 2)),
            Version("4"));

        new BundleVersionChecker(theme);

        Assert.Equal(expected, Preload.Instance.versionBundle);
        Assert.Empty(Frames.Notices());
    }

    [Fact]
    public void ThemeWithoutVersionOrPackagesShowsNotice()
    {
        new BundleVersionChecker(Use(1));
        Assert.Equal(new[] { "Theme contains no version." }, Frames.Notices());

        new BundleVersionChecker(Use(1, Version("1")));
        Assert.Equal(new[] { "Theme contains no version." }, Frames.Notices());

        Use(1, Version("1", Package("windows_bundle.unity3d")));
        // A theme given only an id and no versions shows the same notice, even though the stored
        // content holds a usable theme 5.
        new BundleVersionChecker(new Theme { themeId = 6 }).CheckVersion();
        Assert.Equal(new[] { "Theme contains no version." }, Frames.Notices());
    }

    [Fact]
    public void VersionWithoutWindowsBundleShowsNoticeWhoseExitQuits()
    {
        // Packages other than windows_bundle.unity3d, the Android bundle included, do not count as
        // the bundle.
        new BundleVersionChecker(Use(1, Version("1", Package("script.dll"), Package("android_bundle.unity3d"), Package("database.xml"))));

        Assert.Equal(new[] { "Bundle not found." }, Frames.Notices());
        Program.Type("Exit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void MissingContentShowsNotice()
    {
        var theme = Use(1);
        GlobalData.Instance.UserContentDic = new Dictionary<string, Theme>();
        new BundleVersionChecker(theme);
        Assert.Equal(new[] { "User content not found." }, Frames.Notices());
    }
}

public class QueueControlTests
{
    class Animal : IAnimal
    {
        /// <summary>
        /// Records the countdown passed to MoveOutOfScene; null means the queue never sent this
        /// animal off.
        /// </summary>
        public float? SentOffAfter;
        public void MoveOutOfScene(float countDown) => SentOffAfter = countDown;
    }

    [Fact]
    public void DelayIsMinusOneBeforeInitData()
    {
        Assert.Equal(-1f, new GameObject("Queue").AddComponent<QueueControl>().AddAnimalToQueue(new Animal()));
    }

    [Fact]
    public void DelayIsZeroUnderTheLimitAndOnlyTheMoveOffTimeOnceTheOldestExpired()
    {
        var queue = new GameObject("Queue").AddComponent<QueueControl>();
        queue.InitData(1f, 2f, 2);
        var oldest = new Animal();

        Assert.Equal(0f, queue.AddAnimalToQueue(oldest));
        Assert.Equal(0f, queue.AddAnimalToQueue(new Animal()));
        Frames.Run(1.5f);
        // The limit of 2 is reached and the oldest animal, 1.5 s old, is past the first InitData
        // value 1, so the delay is just the second value 2 and the oldest gets a countdown of 0.
        Assert.Equal(2f, queue.AddAnimalToQueue(new Animal()));
        Assert.Equal(0f, oldest.SentOffAfter);
    }
}
