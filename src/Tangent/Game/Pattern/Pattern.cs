namespace Tangent.Game.Pattern
{
}
