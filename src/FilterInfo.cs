using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MineLia
{
    public class FilterInfo
    {
        public List<string> filenameFilterList = new List<string>();
        public string filterWord = "";
        public bool withoutSharedFile = true;
        public bool withoutSharedOnlySize;
        public bool enableDisregardList = true;
       
        /// <summary>
        /// Splits on single spaces and upper-cases each word, so "abc  def" yields ABC, an empty
        /// word and DEF; the empty word matches every name. A null filter leaves the list empty, so
        /// every name passes.
        /// </summary>
        public FilterInfo(string filterWord, bool withoutSharedFile, bool withoutSharedOnlySize, bool enableDisregardList)
        {
            if(filterWord != null)
            {
                foreach(string word in filterWord.Split(' '))
                {
                    filenameFilterList.Add(word.ToUpper());
                }
            }
            this.filterWord = filterWord;
            this.withoutSharedFile = withoutSharedFile;
            this.withoutSharedOnlySize = withoutSharedOnlySize;
            this.enableDisregardList = enableDisregardList;
        }

        /// <summary>
        /// Returns true only if the result passes the name filter, is not rejected by the shared
        /// check and is not on the disregard list. Any failing step returns false at once.
        /// </summary>
        public bool check(SearchResult result)
        {
            if(!checkFileNameFilter(result.filename))
            {
                return false;
            }
            if(withoutSharedFile)
            {
                // Decides whether the shared check compares size alone or name plus size.
                if (withoutSharedOnlySize)
                {
                    if (UploadManager.checkSharedOnlySize(result.sizeNum))
                    {
                        return false;
                    }
                }else{
                    if (UploadManager.checkShared(result.filename, result.sizeNum))
                    {
                        return false;
                    }
                }
                 
            }
            if (enableDisregardList)
            {
                if (AppCommon.excludeFileList.fileNames.Contains(result.filename))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Every word must appear somewhere in the name, in any case. With filter "FOO BAR",
        /// "foo_bar.txt" passes but "foo.txt" fails.
        /// </summary>
        private bool checkFileNameFilter(string fileName)
        {
            foreach(string filter in filenameFilterList)
            {
                if (!fileName.ToUpper().Contains(filter))
                {
                    return false; 
                }
            }
            return true;
        }

        /// <summary>
        /// Brackets each filter word, then appends the shared flag, so "a b" with the flag set
        /// gives "[A][B]True".
        /// </summary>
        public string logStr()
        {
            string str = "";
            foreach (string filter in filenameFilterList)
            {
                str += "[" + filter + "]";
            }
            str += withoutSharedFile;
            return str;
        }
    }
}
