public class RefundsDB
{
}
