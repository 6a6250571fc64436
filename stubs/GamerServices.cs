// Stand-in for the Xbox LIVE gamer services (sign-in and marketplace), which these machines do not
// have. Only the members the game calls are here. Nobody is signed in at start; SignedInGamer.SignIn
// and SignOut sign gamers in and out for a test's own call. The game stays in trial mode (unpaid)
// unless a test sets Guide.IsTrialMode, and no marketplace can be reached. Profiles can be fetched
// unless a test sets SignedInGamer.ProfilesUnreachable; a disposed profile can no longer be read.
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
        /// <summary>
        /// Settable here so a run can leave trial mode, unlike XNA, where this property is
        /// read-only.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new InvalidOperationException("No marketplace can be reached.");
        }

        /// <summary>
        /// Unlike XNA, which shows the box and calls the callback once it closes, this stub only
        /// writes the title and text to the console. It ignores the buttons, focus, icon, callback
        /// and state, and returns a completed task.
        /// </summary>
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

        public static bool ProfilesUnreachable { get; set; }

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
            if (ProfilesUnreachable)
            {
                throw new InvalidOperationException("The profile service cannot be reached.");
            }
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

        private bool disposed;
        private float reputation;
        private int gamerScore;
        private GamerZone gamerZone;
        private string motto = string.Empty;

        public float Reputation { get { return Read(reputation); } set { reputation = value; } }

        public int GamerScore { get { return Read(gamerScore); } set { gamerScore = value; } }

        public GamerZone GamerZone { get { return Read(gamerZone); } set { gamerZone = value; } }

        public string Motto { get { return Read(motto); } set { motto = value; } }

        private T Read<T>(T value)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            return value;
        }

        public Stream GetGamerPicture()
        {
            return new MemoryStream(BlankPicture);
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
