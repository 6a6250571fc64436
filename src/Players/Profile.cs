/*
 * Wraps a signed-in gamer and, once loaded, that gamer's profile and picture. It exposes name,
 * reputation, score, zone, motto and sign-in state. Name, IsLive and IsGuest read the gamer
 * directly. Rep, GamerScore, GamerZone and Motto read the stored profile, which AddProfileDetails
 * supplies; GotProfile reports whether that call has run.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace QuizQuest.Players;

public class Profile
{
    private SignedInGamer gamer;
    private GamerProfile gamerProfile;

    public Profile(SignedInGamer gamer, PlayerIndex index)
    {
        this.gamer = gamer;
        this.Index = index;
        // Image and the stored profile stay unset until AddProfileDetails is called. While Image
        // is null, GameScreen draws the generic pad sprite instead.
        this.GotProfile = false;
    }

    public bool GotProfile { get; private set; }

    public PlayerIndex Index { get; private set; }

    public Texture2D Image { get; private set; }

    /// <summary>
    /// The profile is kept undisposed, as Rep, GamerScore, GamerZone and Motto read it later.
    /// </summary>
    public void AddProfileDetails(GamerProfile profile, Texture2D pic)
    {
        // All three values are set together, so GotProfile becomes true in the same call that
        // stores the profile and picture.
        this.Image = pic;
        this.gamerProfile = profile;
        this.GotProfile = true;
    }

    public string Name
    {
        get
        {
            return this.gamer.Gamertag;
        }
    }

    public float Rep
    {
        get
        {
            return this.gamerProfile.Reputation;
        }
    }

    public int GamerScore
    {
        get
        {
            return this.gamerProfile.GamerScore;
        }
    }

    public GamerZone GamerZone
    {
        get
        {
            return this.gamerProfile.GamerZone;
        }
    }

    public string Motto
    {
        get
        {
            return this.gamerProfile.Motto;
        }
    }

    public bool IsLive
    {
        get
        {
            return this.gamer.IsSignedInToLive;
        }
    }

    public bool IsGuest
    {
        get
        {
            return this.gamer.IsGuest;
        }
    }
}
