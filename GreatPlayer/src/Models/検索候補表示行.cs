/*
 * Serves both as one search-suggestion row and as the search that produces such rows. 検索候補表示群AND
 * walks every file under 検索対象フォルダ, keeps movies, images and music, and requires every typed
 * keyword to appear in the lowercased path. MakeMemoList gathers distinct memo words from database
 * entries whose path contains the same folder text. Rows order themselves by display text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace GreatPlayer.Models
{
    public class 検索候補表示行 : IComparable<検索候補表示行>
    {
        public string 検索候補表示文字 { get; set; }
        public System.Windows.Media.SolidColorBrush 検索候補表示色 { get; set; }
        public string 検索候補表示色名 { get; set; }
        public string 検索候補表示パス { get; set; }

        List<string> MemoList = new List<string>();

        //初期値：
        public 検索候補表示行()
        {
            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyVideos);

            this.検索対象フォルダ = folder;

        }

        /// <summary>
        /// Set to the user's Videos folder by the constructor, so each new row, including those
        /// built during a search, starts there.
        /// </summary>
        public string 検索対象フォルダ = "";

        public int CompareTo(検索候補表示行 obj)
        {
            // Uses culture-aware string ordering, and a row whose own display text is null throws.
            return 検索候補表示文字.CompareTo(obj.検索候補表示文字);
        }

        List<string> MakeMemoList()
        {
            List<ファイル> ケサラン = new データベース操作().全文();
            List<string> tmp = new List<string>();
            IEnumerable<string> queryMemo = new List<string>();
            List<string> retList = new List<string>();


            foreach (ファイル file in ケサラン)
            {
                if (!file.パス.Contains(検索対象フォルダ))
                {
                    continue;
                }

                string[] substrings = file.メモ.Split(new string[] { " ", "　" }, StringSplitOptions.RemoveEmptyEntries); //半角全角スペースで分割し、空要素は削除
                foreach (string substring in substrings)
                {
                    tmp.Add(substring);
                }
            }


            // Sorting before Distinct yields an alphabetical list with each word once, so memos
            // "cat dog" and "dog" give cat, dog.
            queryMemo = tmp.OrderBy(x => x).Distinct();
            retList.AddRange(queryMemo);

            // Stored under the "MemoList" application property, replacing any earlier list.
            System.Windows.Application.Current.Properties["MemoList"] = retList;

            return retList;
        }

        public ObservableCollection<検索候補表示行> 検索候補表示群AND(string h_検索文字列)
        {

            // Scans the whole tree on each call; a folder the user cannot open is skipped.
            string[] fullPathArray = フォルダ以下のファイル(検索対象フォルダ).ToArray();
            ObservableCollection<検索候補表示行> 新フィルタ = new ObservableCollection<検索候補表示行>();
            List<検索候補表示行> List1 = new List<検索候補表示行>(); //検索候補表示行に同じ

            foreach (string filePath in fullPathArray)
            {
                ファイル file = new ファイル(filePath);

                string パス小文字 = file.パス.ToLower();

                検索候補表示行 検索候補表示行 = new 検索候補表示行()
                {
                    検索候補表示文字 = file.ファイルネーム,
                    検索候補表示色 = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue),
                    検索候補表示パス = パス小文字
                };

                bool isMovie = GreatPlayer.Models.ファイル判別.Is_Movie(パス小文字);
                bool isImage = GreatPlayer.Models.ファイル判別.Is_Image(パス小文字);
                bool isMusic = GreatPlayer.Models.ファイル判別.Is_Music(パス小文字);
                if (isMovie | (isImage | isMusic))
                {
                    List1.Add(検索候補表示行);
                }
            }

            List<検索候補表示行> query = List1;

            // Empty entries from doubled spaces are kept, but every path contains "", so they do
            // not narrow the result. "live 2020" keeps only paths containing both words.
            string[] Keywords = h_検索文字列.ToLower().Split(new char[] { ' ', '　' });
            //ここのスペースは半角全角スペースで区切る
            foreach (string word in Keywords)
            {
                query = query.Where(a => a.検索候補表示パス.ToLower().Contains(word.ToLower())).ToList();
            }


            foreach (検索候補表示行 検索候補表示行1 in query)
            {
                新フィルタ.Add(検索候補表示行1);
            }

            return 新フィルタ;

        }

        /// <summary>
        /// Depth-first, each folder's files come before its subfolders' files. Only
        /// UnauthorizedAccessException is caught, so other errors such as a missing folder reach
        /// the caller.
        /// </summary>
        static IEnumerable<string> フォルダ以下のファイル(string folder)
        {
            try
            {
                return Directory.GetFiles(folder).Concat(Directory.GetDirectories(folder).SelectMany(フォルダ以下のファイル)).ToList();
            }
            catch (UnauthorizedAccessException)
            {
                return Enumerable.Empty<string>();
            }
        }



        
    }
}
