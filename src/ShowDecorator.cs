// What SpinShowList gets from ShowDecoratorSingleton.
public class ShowDecorator
{
}
