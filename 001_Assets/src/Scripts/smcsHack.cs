public class smcsHack
{
}
