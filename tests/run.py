#!/usr/bin/env python3
"""Builds the site, starts it with ./start on 127.0.0.1:18080 with a database of its own (a copy of
src, never the user's file), checks its jobs over HTTP, stops it and prints 'N passed, N failed'."""
import json, os, platform, shutil, sqlite3, subprocess, sys, tempfile, time, urllib.error, urllib.parse, urllib.request

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
URL = 'http://127.0.0.1:18080/'
HAS_SQLITE = platform.machine() in ('x86_64', 'AMD64')
counts = {'passed': 0, 'failed': 0, 'skipped': 0}
tests = []


def test(needs_database=False):
    def add(function):
        tests.append((function, needs_database))
        return function
    return add


def request(path, form=None):
    data = None if form is None else urllib.parse.urlencode(form).encode()
    try:
        with urllib.request.urlopen(URL + path, data, timeout=120) as response:
            return response.status, response.read().decode()
    except urllib.error.HTTPError as error:
        return error.code, error.read().decode()


def grid(**form):
    status, body = request('Home/ReportGrid', form)
    assert status == 200, (status, body[:500])
    result = json.loads(body)
    return [row['ReportId'] for row in result['data']], result['total'], result['data']


@test()
def page_holds_the_grid_and_its_data_address():
    for path in ('', 'Home/Index'):
        status, body = request(path)
        assert status == 200 and '<table id="grid">' in body and "'/Home/ReportGrid'" in body, (path, status, body[:300])


@test(needs_database=True)
def grid_answers_all_rows_with_their_contract_and_service():
    ids, total, rows = grid()
    assert total == 3 and sorted(ids) == [1, 2, 3], (ids, total)
    names = {row['ReportId']: (row['Contract'], row['Service']) for row in rows}
    assert names == {1: ('Contract A', 'Service Y'), 2: ('Contract B', 'Service X'),
                     3: ('Contract B', 'Service Y')}, names


@test(needs_database=True)
def grid_sorts_and_pages():
    assert grid(page=1, size=2, orderBy='Hours-desc')[:2] == ([2, 3], 3)
    assert grid(page=2, size=2, orderBy='Hours-desc')[:2] == ([1], 3)
    assert grid(orderBy='Comment-asc')[0] == [2, 1, 3]
    # A page asked for without orderBy is sorted by the first column.
    assert grid(page=2, size=2)[:2] == ([3], 3)


@test(needs_database=True)
def grid_filters_before_counting():
    assert grid(filter='Hours~eq~4')[:2] == ([2], 1)
    assert grid(filter='Created~ge~2024-02-01~and~Comment~contains~thi')[:2] == ([3], 1)
    assert grid(filter='ReportId~ne~2', page=1, size=1)[:2] == ([1], 2)


@test(needs_database=True)
def failing_action_answers_the_error_view():
    status, body = request('Home/ReportGrid', {'orderBy': 'Bogus-asc'})
    assert status == 500 and 'an error occurred while processing your request' in body, (status, body[:300])


def start_site(folder):
    subprocess.run(['dotnet', 'build', os.path.join(ROOT, 'src'), '-nologo', '-v', 'q'], check=True)
    site = os.path.join(folder, 'site')
    shutil.copytree(os.path.join(ROOT, 'src'), site, ignore=shutil.ignore_patterns('obj', 'reports.db'))
    database = sqlite3.connect(os.path.join(site, 'App_Data', 'reports.db'))
    with open(os.path.join(ROOT, 'src', 'App_Data', 'schema.sql')) as schema:
        database.executescript(schema.read())
    # Contract ids and service ids differ, so a report joined on the wrong key shows.
    database.executemany('INSERT INTO intranet_report_contracts VALUES (?, ?)', [(1, 'Contract A'), (2, 'Contract B')])
    database.executemany('INSERT INTO intranet_report_services VALUES (?, ?)', [(7, 'Service X'), (8, 'Service Y')])
    database.executemany('INSERT INTO intranet_report_employees VALUES (?, ?, ?, ?, ?, ?)', [
        (1, '2024-01-01 08:00:00', 'first', 1.5, 1, 8),
        (2, '2024-02-01 08:00:00', None, 4, 2, 7),
        (3, '2024-03-01 00:00:00', 'third', 2.25, 2, 8)])
    database.commit()
    database.close()
    site_process = subprocess.Popen([os.path.join(ROOT, 'start')], start_new_session=True,
                                    env=dict(os.environ, SITE=site, PORT='18080'))
    for _ in range(120):
        try:
            # nginx answers 502 until fastcgi-mono-server4 is up; the site answers 404.
            if request('nothing-here')[0] == 404:
                return site_process
        except OSError:
            pass
        time.sleep(1)
    raise RuntimeError('the site did not start')


def main():
    if not HAS_SQLITE:
        print('SQLite.Interop.dll exists for x86-64 Linux only: the database can\'t open on %s, '
              'so the checks that need it are skipped' % platform.machine())
    with tempfile.TemporaryDirectory() as folder:
        site_process = start_site(folder)
        try:
            for function, needs_database in tests:
                if needs_database and not HAS_SQLITE:
                    counts['skipped'] += 1
                    continue
                try:
                    function()
                    counts['passed'] += 1
                    print('ok', function.__name__)
                except Exception as error:
                    counts['failed'] += 1
                    print('FAIL', function.__name__, repr(error))
        finally:
            os.killpg(site_process.pid, 15)
            site_process.wait()
    print('%(passed)d passed, %(failed)d failed, %(skipped)d skipped' % counts)
    return 1 if counts['failed'] else 0


if __name__ == '__main__':
    sys.exit(main())
