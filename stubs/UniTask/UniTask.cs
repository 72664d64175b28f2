// Stand-in for UniTask (Cysharp.Threading.Tasks): placeholder until filled below.
namespace Cysharp.Threading.Tasks { }
