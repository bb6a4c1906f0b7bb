namespace TangentFramework.Buff
{
}
