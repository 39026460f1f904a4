// Stand-in for DOTween (DG.Tweening): Utils.cs imports the namespace and calls nothing of it.
namespace DG.Tweening
{
}
