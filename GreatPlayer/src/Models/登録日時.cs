/*
 * Pairs a row number with a registration time held as text.
 */
namespace GreatPlayer.Models
{
    public class 登録日時
    {
        public int int行番号 { get; set; }
        public string str登録日時 { get; set; }
    }
}
