namespace Ss.Common.MeshAwesome.Tween.ThirtyFPS { }
namespace Ru.Common.Appearances { }
namespace Ru.Mirefen.SocketMessaging.GUI { }
