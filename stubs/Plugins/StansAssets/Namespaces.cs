// Stand-in for the namespaces of the Stan's Assets and Play Games plug-ins that the scripts import but use nothing from.
namespace SA.Common.Animation { internal static class Imported { } }
namespace SA.GoogleDoc { internal static class Imported { } }
namespace SA.Android.GMS.Games { internal static class Imported { } }
namespace GooglePlayGames { internal static class Imported { } }
namespace GooglePlayGames.BasicApi { internal static class Imported { } }
namespace GooglePlayGames.BasicApi.SavedGame { internal static class Imported { } }
