using System;
using System.Collections.Generic;
using System.Linq;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.Notifications;
using Xunit;

public class NotificationFactoryTests
{
    /// <summary>
    /// This list is shared by the three notification kinds that carry permission statuses.
    /// </summary>
    private static readonly PermissionStatus[] Statuses = { new PermissionStatus(PermissionCode.CanChangeVolume, UserPermissionStatus.Granted) };

    /// <summary>
    /// There is one instance per notification kind, each wrapped as a single MemberData argument.
    /// </summary>
    public static IEnumerable<object[]> Kinds() => new Notification[]
    {
        new ManagerRemovedNotification(1, 2, 3, true),
        new MedicalDeviceAddedNotification(1, 2, 3, true),
        new MedicalDeviceRemovedNotification(1, 2, 3, true),
        new PermissionRequestNotification(1, 2, "Kid", 3, "Mum", new[] { PermissionCode.CanChangeVolume }),
        new PermissionsAcceptedNotification(1, 2, "Kid", 3, "Mum", Statuses),
        new PermissionsRejectedNotification(1, 2, "Kid", 3, "Mum", Statuses),
        new PermissionsChangedNotification(1, 2, "Kid", 3, "Mum", Statuses),
        new UserDataChangedNotification(1, 2, true),
        new UserPictureChangedNotification(1, 2, true),
        new PolicyStateChangedNotification(1, 2, 3, PolicyAcceptanceState.Rejected, true),
    }.Select(n => new object[] { n });

    [Theory, MemberData(nameof(Kinds))]
    public void Construct_RebuildsEachKindAsItsClass(Notification sent)
    {
        // A fixed timestamp makes Timestamp part of the properties compared below.
        sent.Timestamp = new DateTime(2024, 5, 6, 7, 8, 9);
        var rebuilt = NotificationFactory.Construct(sent.GetProperties());

        Assert.IsType(sent.GetType(), rebuilt);
        // Equal compares the two dictionaries by content, so every property must survive the
        // rebuild.
        Assert.Equal(sent.GetProperties(), rebuilt.GetProperties());
    }

    [Fact]
    public void PermissionRequest_DropsConnectCodes()
    {
        // The two Connect codes are dropped on rebuild. The other code is kept.
        var sent = new PermissionRequestNotification(1, 2, "Kid", 3, "Mum",
            new[] { PermissionCode.ViewConnectPermissions, PermissionCode.CanChangeProgram, PermissionCode.ModifyConnectPermissions });
        var rebuilt = (PermissionRequestNotification)NotificationFactory.Construct(sent.GetProperties());

        Assert.Equal(new[] { PermissionCode.CanChangeProgram }, rebuilt.RequestedPermissions);
    }

    /// <summary>
    /// A missing Type key and an unknown type name both throw ArgumentException.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("Unknown")]
    public void Construct_RejectsMissingOrUnknownType(string type)
    {
        var properties = new Dictionary<string, string>();
        if (type != null) properties[Notification.TypeKey] = type;
        Assert.Throws<ArgumentException>(() => NotificationFactory.Construct(properties));
    }
}
