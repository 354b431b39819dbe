// What a world cell can hold: a LivingPlant, a LivingAnimal, or a WorldArea.
public interface IWorldCellContent
{
}
