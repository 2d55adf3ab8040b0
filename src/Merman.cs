using RalroRo;

public class Merman : MovingEnemy
{

}
