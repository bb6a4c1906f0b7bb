namespace TangentFramework.Purshase
{
}
