/*
 * Checks the first screens: the splash picture, then the home tiles in the default French locale.
 * It also checks the link tile, which is hidden and cannot be tapped in English but opens the
 * escape-game page in French.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartsOnTheSplashThenShowsTheHomeTiles()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("splashPicture PictureView picture=asset:Demarrage-tel.png");
            emulator.Phone.See("webView15 PictureView picture=asset:TourPropriete");
            string home = emulator.Phone.Screen();
            Assert.Contains("premiereView PictureView picture=asset:PremiereNonVisio-fr", home);
            Assert.Contains("linkView PictureView picture=asset:EscapeGameLink", home);
        }
    }

    [Fact]
    public void TheLinkTileShowsOnlyInFrenchAndOpensTheEscapeGame()
    {
        using (var emulator = Run.Start(locale: "en-US"))
        {
            emulator.Phone.See("linkView PictureView hidden");
            // Tap returns false on a hidden view.
            Assert.False(emulator.Phone.Tap("linkView"));
        }
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("linkView PictureView picture");
            emulator.Phone.Tap("linkView");
            Assert.Contains("intent: android.intent.action.VIEW https://escapegame.example/", emulator.Phone.Log);
        }
    }
}
