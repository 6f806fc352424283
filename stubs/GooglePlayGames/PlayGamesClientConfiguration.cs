// Stands in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration of the Google Play Games
// plugin: the client settings, of which the game sets none.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
