/*
 * Tests the string-level helpers of common_path: cleaning ".", ".." and doubled separators,
 * comparing paths, taking names and parents, and finding, adding and removing common folders. It
 * also tests keeping a list of only the outermost folders and expanding folders to their files on
 * disk. All facts except the last work on strings alone. The last builds a small tree in a
 * temporary folder and switches the process-wide current directory there, restoring it in finally
 * so later tests are unaffected.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace SelbeZa.Tests
{
    // common_path follows the Windows path model; under Mono the separator is '/', so these use
    // relative paths whose first part is longer than one character.
    public class PathTests
    {
        [Fact]
        public void Clean_resolves_dot_and_dot_dot()
        {
            // Given the same path twice, the result is its parent, "dir1/dir2".
            Assert.Equal("dir1/dir2", common_path.path_prev_level("dir1/dir2/f", "dir1/dir2/f"));
            Assert.Equal("dir1/f.txt", common_path.path_clean("dir1/dir2/../f.txt"));
            Assert.Equal("dir1/f.txt", common_path.path_clean("dir1/./f.txt"));
            // Doubled separators collapse and the trailing one is dropped.
            Assert.Equal("dir1/a", common_path.path_clean("dir1//a//"));
            // path_equals compares the cleaned forms, so ".." is resolved before comparing.
            Assert.True(common_path.path_equals("dir1/dir2/../f.txt", "dir1/f.txt"));
        }

        [Fact]
        public void Clean_resolves_a_last_dot_dot_and_chains_and_keeps_a_leading_one()
        {
            // A trailing ".." removes the last folder, and each ".." in a chain cancels the part
            // just before it.
            Assert.Equal("dir1", common_path.path_clean("dir1/dir2/../"));
            Assert.Equal("dir1/f.txt", common_path.path_clean("dir1/a/../b/../f.txt"));
            Assert.Equal("dir1/f.txt", common_path.path_clean("dir1/dir2/./../f.txt"));
            // Both ".." cancel "b" and then "a", leaving "dir1/f.txt", which differs from the
            // uncleaned right-hand path.
            Assert.False(common_path.path_equals("dir1/a/b/../../f.txt", "dir1/a/b/f.txt"));
            // A leading ".." has nothing to cancel and stays. A "//server/share" start keeps its
            // double slash while the ".." inside it is resolved.
            Assert.Equal("../f.txt", common_path.path_clean("../f.txt"));
            Assert.Equal("dir1/a/f.txt", common_path.path_clean("dir1/a/f.txt"));
            Assert.Equal("//server/share/f.txt", common_path.path_clean("//server/share/dir/../f.txt"));
        }

        [Fact]
        public void Common_folder_is_found_added_and_removed()
        {
            // The common folder of the two files is "dir1/a/" with a trailing separator. Files
            // sharing no first folder give null.
            Assert.Equal("dir1/a/", common_path.get_common_dir(new List<string> { "dir1/a/x.txt", "dir1/a/b/y.txt" }, true));
            Assert.Null(common_path.get_common_dir(new List<string> { "dir1/x.txt", "other/y.txt" }, true));
            // The join puts exactly one separator between the parts, even though both sides bring
            // one.
            Assert.Equal("dir1/b.txt", common_path.common_dir_add("dir1/", "/b.txt"));
            // The prefix is stripped regardless of case, a path without the prefix is kept whole,
            // and a prefix equal to the whole folder leaves an empty string.
            Assert.Equal("a/b.txt", common_path.common_dir_delete("dir1/a/b.txt", "DIR1/"));
            Assert.Equal("other/b.txt", common_path.common_dir_delete("other/b.txt", "dir1/"));
            Assert.Equal(string.Empty, common_path.common_dir_delete("dir1/", "dir1"));
        }

        [Fact]
        public void Paths_compare_cleaned_and_by_first_difference()
        {
            Assert.True(common_path.path_equals("Dir1/A/", "dir1/a"));
            Assert.False(common_path.path_equals("dir1/a", "dir1/b"));
            // The result is the difference at the first unequal character: 'c' - 'd' is -1. When
            // one path is a prefix of the other, the result is minus the next character of the
            // longer one. Cleaning first makes "x/.." vanish, giving 0.
            Assert.Equal(-1, common_path.path_comp("dir1/bc", "dir1/bd"));
            Assert.Equal(-'c', common_path.path_comp("dir1/ab", "dir1/abc"));
            Assert.Equal(0, common_path.path_comp("dir1/x/../ab", "dir1/ab"));
        }

        [Fact]
        public void File_and_parent_names_are_taken_from_the_path()
        {
            // A trailing separator is ignored, and only the last extension is removed, so
            // "f.tar.gz" becomes "f.tar". The parent is taken after cleaning, and a name with no
            // separator has no parent, giving null.
            Assert.Equal("f.tar.gz", common_path.get_file_name("dir1/a/f.tar.gz/"));
            Assert.Equal("f.tar", common_path.get_file_name_out_ext("dir1/a/f.tar.gz"));
            Assert.Equal("dir1/a", common_path.get_parent_path("dir1/a/b/../f.txt"));
            Assert.Null(common_path.get_parent_path("file.txt"));
        }

        [Fact]
        public void Path_list_keeps_only_the_outermost_folder()
        {
            var list = new List<string> { "dir1/a/f.txt", "dir1/ab" };
            // Adding folder "dir1/a" with true removes "dir1/a/f.txt", which lies inside it. It
            // keeps "dir1/ab", which only shares a text prefix, and appends the folder at the end.
            Assert.True(common_path.add_path_list("dir1/a", true, list));
            Assert.Equal(new List<string> { "dir1/ab", "dir1/a" }, list);
            // A file inside a listed folder is refused. A null entry returns false, and the call
            // with the extra arguments false and true also returns false and leaves the list
            // empty.
            Assert.False(common_path.add_path_list("dir1/a/g.txt", false, list));
            Assert.False(common_path.add_path_list(null, false, list));
            Assert.False(common_path.add_path_list(null, false, list, false, true));
            Assert.Empty(list);
        }

        [Fact]
        public void Folders_expand_to_their_files()
        {
            using (var dir = new TempDir())
            {
                string cwd = Directory.GetCurrentDirectory();
                // The relative paths below resolve under the temporary root only while it is the
                // current directory.
                Directory.SetCurrentDirectory(dir.Root);
                try
                {
                    Directory.CreateDirectory("data/sub");
                    Directory.CreateDirectory("data/empty");
                    File.WriteAllText("data/a.txt", "a");
                    File.WriteAllText("data/sub/b.txt", "b");

                    // Folders are replaced by the files inside them at every depth, and an empty
                    // folder stays as itself. The result is sorted because its order isn't what is
                    // checked.
                    List<string> files = common_path.dir_expand(new List<string> { "data" });
                    files.Sort();
                    Assert.Equal(new List<string> { "data/a.txt", "data/empty", "data/sub/b.txt" }, files);
                    // With "data" as the base and true, "sub" expands to the folder itself
                    // followed by its file.
                    List<string> dirs = common_path.dir_expand(new List<string> { "sub" }, "data", true);
                    Assert.Equal(new List<string> { "data/sub", "data/sub/b.txt" }, dirs);
                }
                finally
                {
                    Directory.SetCurrentDirectory(cwd);
                }
            }
        }
    }
}
