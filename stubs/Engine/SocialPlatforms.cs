// Stand-in for Unity's social platform API (UnityEngine.Social and the UnityEngine.SocialPlatforms
// namespaces): a sign-in platform the player is never signed in to.

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
	}
}

namespace UnityEngine.SocialPlatforms.Impl {
	public class LocalUser : ILocalUser {
		public bool authenticated => false;
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter {
	// Nothing here is used; the type only makes the namespace exist for GameManager's using.
	internal class GameCenterPlatform {
	}
}

namespace UnityEngine {
	public static class Social {
		public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.Impl.LocalUser();
	}
}
