// Stand-in for the Xbox LIVE gamer services (sign-in and marketplace), which these machines do not
// have. Only the members the game calls are here. Nobody is signed in at start; SignedInGamer.SignIn
// and SignOut sign gamers in and out for a test's own call. The game stays in trial mode (unpaid)
// unless a test sets Guide.IsTrialMode, and no marketplace can be reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public enum GamerZone
    {
        Unknown,
        Family,
        Pro,
        Recreation,
        Underground
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new InvalidOperationException("No marketplace can be reached.");
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + Environment.NewLine + text);
            return Task.CompletedTask;
        }
    }

    public abstract class Gamer
    {
        private static readonly Dictionary<PlayerIndex, SignedInGamer> signedIn = new Dictionary<PlayerIndex, SignedInGamer>();

        public string Gamertag { get; protected set; }

        public static IEnumerable<SignedInGamer> SignedInGamers
        {
            get { lock (signedIn) { return signedIn.Values.ToList(); } }
        }

        protected static void Register(SignedInGamer gamer)
        {
            lock (signedIn) { signedIn[gamer.PlayerIndex] = gamer; }
        }

        protected static SignedInGamer Unregister(PlayerIndex index)
        {
            lock (signedIn)
            {
                signedIn.Remove(index, out SignedInGamer gamer);
                return gamer;
            }
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        private readonly GamerProfile profile = new GamerProfile();

        private SignedInGamer(PlayerIndex index, string gamertag)
        {
            PlayerIndex = index;
            Gamertag = gamertag;
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public bool IsGuest
        {
            get { return false; }
        }

        public GamerProfile GetProfile()
        {
            return profile;
        }

        public static SignedInGamer SignIn(PlayerIndex index, string gamertag)
        {
            SignOut(index);
            var gamer = new SignedInGamer(index, gamertag);
            Register(gamer);
            SignedIn?.Invoke(null, new SignedInEventArgs(gamer));
            return gamer;
        }

        public static void SignOut(PlayerIndex index)
        {
            var gamer = Unregister(index);
            if (gamer != null)
            {
                SignedOut?.Invoke(null, new SignedOutEventArgs(gamer));
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class GamerProfile : IDisposable
    {
        // A blank 64x64 grey PNG stands in for the gamer picture.
        private static readonly byte[] BlankPicture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAIAAAAlC+aJAAAAS0lEQVR42u3PMQ0AAAwDoEqv9ErYvQQckD4XAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAYHLAB8+AWnmfUycAAAAAElFTkSuQmCC");

        public float Reputation { get; set; }

        public int GamerScore { get; set; }

        public GamerZone GamerZone { get; set; }

        public string Motto { get; set; } = string.Empty;

        public Stream GetGamerPicture()
        {
            return new MemoryStream(BlankPicture);
        }

        public void Dispose()
        {
        }
    }
}
