/*
 * Adds nothing, so it uses every base Social API behavior as it stands.
 */
namespace Noodle {
    public class NoodleSocialSteamworks : NoodleSocial.NoodleSocialBaseImplementation {
    }
}
