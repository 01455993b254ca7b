// Stand-in for the Spine runtime's types that src/Spine names.
namespace Spine {

	public class AtlasPage {
	}

	public class Attachment {
	}

	public class Skin {
	}

	public class Skeleton {
	}

	public class Event {
	}
}
