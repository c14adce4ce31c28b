// Namespaces that game files name in a using directive but take nothing from (CoinSerfManager,
// PlayFabLogin, QuestManager, ShopPanel, …); they are declared empty so those directives resolve.
namespace Security { }
namespace Network { }
namespace ServerModel { }
namespace Localize { }
namespace Util { }
namespace UI { }
namespace FL { }
namespace XGame.Zalmezo { }
namespace DorroNo.Strings { }
namespace DorroNo.SimpleIO { }
namespace DorroNo.Ads { }
namespace DorroNo.Network { }
